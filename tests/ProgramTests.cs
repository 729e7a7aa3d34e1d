/*
 * End-to-end tests that start the program through its assembly entry point on an STA thread of
 * their own, find its windows by control name or title, and check both the controls and what ends
 * up in Config.xml and the options store. The constructor points XDG_CONFIG_HOME at a new temp
 * folder for every test instance. RunProgram sets up a polling timer before Main, so the script
 * runs only once the main window is the only visible form. Dialogs are answered by further timers,
 * which must be set up before the step that opens them. FirstRunGoesFirst puts the first-run
 * cancel test ahead of the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Trimble.DiskIO;
using Trimble.Vce.DeviceIo;
using Trimble.Vce.DeviceIo.PeerWcfComm;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace DevicePeerApplication.Tests
{
    /// <summary>
    /// Runs the program from its entry point under a display, each test in a data folder of its
    /// own, and drives its windows as a user would.
    /// </summary>
    [TestCaseOrderer("DevicePeerApplication.Tests.FirstRunGoesFirst", "DevicePeerApplication.Tests")]
    public class ProgramTests
    {
        /// <summary>
        /// A Data folder inside the per-test home; the tests build folder entries for the
        /// Applications dialog under it.
        /// </summary>
        private readonly string _shared;

        public ProgramTests()
        {
            // The "N" format gives 32 hex digits with no dashes, so each test instance gets a new,
            // empty folder. xUnit makes a new class instance per test, so this runs before every
            // test.
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // This variable is process-wide. It is set here, before any test step reads the app
            // data path.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            _shared = Path.Combine(home, "Data");
            Directory.CreateDirectory(_shared);
        }

        private static string ConfigFile
        {
            // The tests read this file after a run to check which device name was saved.
            get { return Path.Combine(SearchPath.UserAppDataPath, "Config.xml"); }
        }

        #region Helpers

        /// <summary>
        /// Runs Main on a UI thread of its own; the script gets the main window once it shows and
        /// the window is closed after it. Dialogs shown before the window are answered by the
        /// handlers that beforeMain sets up. Returns when Main does.
        /// </summary>
        private static void RunProgram(Action<Form> script, Action beforeMain = null)
        {
            // Written on the UI thread and read only after Join has returned, so the read sees
            // whatever the thread stored.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    if (beforeMain != null)
                        beforeMain();
                    // Requiring every other open form to be hidden makes the script wait until
                    // startup dialogs have closed. A script exception is recorded rather than
                    // rethrown, so the window still closes and Main can return.
                    WhenShown<Form>(form => form.Name == "DeviceForm" && Application.OpenForms.Cast<Form>().All(other => other == form || !other.Visible), form =>
                    {
                        try { script(form); }
                        catch (Exception ex) { error = ex; }
                        form.Close();
                    });
                    // Main runs its message loop on this thread, and the timer registered above
                    // ticks inside that loop. Closing the main window ends the loop and lets
                    // Invoke return.
                    typeof(Device).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception ex) { error = ex; }
            });
            // As a background thread, a program that hangs past the Join timeout does not keep the
            // test process alive. WinForms needs the STA apartment.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the program did not end");
            if (error != null)
                throw new Exception("in the program", error);
        }

        /// <summary>
        /// Acts on the first open window that matches, once it is there; modal dialogs included.
        /// </summary>
        private static void WhenShown<T>(Func<T, bool> match, Action<T> act) where T : Form
        {
            // A WinForms timer ticks on the thread whose message loop pumps it. A dialog's modal
            // loop pumps too, so the timer also fires while ShowDialog blocks.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(match);
                if (form != null && form.Visible)
                {
                    // Disposed before act. If act opens a modal dialog, its nested loop would
                    // otherwise tick this timer again and run act a second time on the same form.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the applications dialog with the given name and folder, or cancels it.
        /// </summary>
        private static void AnswerApplications(string name, string folder, Action<string, string> seen = null)
        {
            WhenShown<Form>(form => form.Text == "Applications", dialog =>
            {
                TextBox nameBox = Find<TextBox>(dialog, "deviceNameBox"), foldersBox = Find<TextBox>(dialog, "foldersBox");
                // The callback receives the dialog's values as shown, before anything is changed.
                if (seen != null)
                    seen(nameBox.Text, foldersBox.Text);
                // A null name means Cancel, and the folder is ignored.
                if (name == null)
                {
                    dialog.CancelButton.PerformClick();
                    return;
                }
                nameBox.Text = name;
                foldersBox.Text = folder;
                dialog.AcceptButton.PerformClick();
            });
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls as well. Single throws unless exactly one control has the
            // name, so a missing or duplicated name fails the test.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void WriteConfig(string name)
        {
            // Saves a config holding only the device name, before Main runs.
            new Device { ConfigPath = SearchPath.UserAppDataPath }.SaveDeviceConfig(new DeviceConfig { DeviceName = name });
        }

        #endregion

        [Fact]
        public void StartShowsTheDeviceNameAndVersionAndClosingSavesTheOptions()
        {
            // A config saved beforehand; this test sets up no handler for the Applications dialog.
            WriteConfig("Tablet 1");
            string name = null, version = null;
            RunProgram(form =>
            {
                name = Find<TextBox>(form, "deviceNameBox").Text;
                version = Find<Label>(form, "verLabel").Text;
            });

            Assert.Equal("Tablet 1", name);
            Assert.Contains("24.0.5940.31313", version);
            // Reloading after the run reads what closing the window saved; Hosts must come back as
            // a List<string>.
            OptionsManager.LoadOptions();
            Assert.IsType<List<string>>(OptionsManager.GetObject("Hosts", null));
        }

        [Fact]
        public void FirstRunAsksForTheApplicationsAndCancelExits()
        {
            // No config exists yet, so the dialog is expected at start. Cancelling it must end
            // Main without the main window's script running and without writing a config.
            RunProgram(form => { throw new Exception("the window opened after Cancel"); }, () => AnswerApplications(null, null));
            Assert.False(File.Exists(ConfigFile));

            string name = null;
            // The second run still has no config, so the dialog appears again; this time it is
            // accepted with a Jobs folder under the shared folder.
            RunProgram(form => name = Find<TextBox>(form, "deviceNameBox").Text,
                () => AnswerApplications("Tablet 2", Path.Combine(_shared, "Jobs")));

            Assert.Equal("Tablet 2", name);
            Assert.Contains("Tablet 2", File.ReadAllText(ConfigFile));
            OptionsManager.LoadOptions();
            var folders = (Dictionary<string, string>)OptionsManager.GetObject("FolderLocations", null);
            // The entry is stored under its last path part, with the parent folder plus a
            // separator as the value. For example, /tmp/x/Data/Jobs becomes key Jobs with value
            // /tmp/x/Data/.
            Assert.Equal(_shared + Path.DirectorySeparatorChar, folders["Jobs"]);
        }

        [Fact]
        public void SettingsStartFromTheSavedConfigOkSavesAndCancelChangesNothing()
        {
            WriteConfig("Tablet 3");
            OptionsManager.LoadOptions();
            // Seeding the folder map lets the dialog show it joined back into Data/Jobs.
            OptionsManager.SetValue("FolderLocations", new Dictionary<string, string> { { "Jobs", _shared + Path.DirectorySeparatorChar } });
            OptionsManager.SaveOptions();
            string seenName = null, seenFolders = null, afterCancel = null, afterOk = null;
            RunProgram(form =>
            {
                // The handler is registered before the click because PerformClick blocks in the
                // dialog's modal loop until the timer answers it. When PerformClick returns, the
                // dialog has closed.
                AnswerApplications(null, null, (name, folders) => { seenName = name; seenFolders = folders; });
                Find<Button>(form, "settingsButton").PerformClick();
                afterCancel = Find<TextBox>(form, "deviceNameBox").Text;
                AnswerApplications("Tablet 4", Path.Combine(_shared, "Maps"));
                Find<Button>(form, "settingsButton").PerformClick();
                afterOk = Find<TextBox>(form, "deviceNameBox").Text;
            });

            Assert.Equal("Tablet 3", seenName);
            Assert.Equal(Path.Combine(_shared, "Jobs"), seenFolders);
            Assert.Equal("Tablet 3", afterCancel);
            Assert.Equal("Tablet 4", afterOk);
            Assert.Contains("Tablet 4", File.ReadAllText(ConfigFile));
            OptionsManager.LoadOptions();
            // Accepting replaces the whole map, so Jobs is gone and only Maps remains.
            Assert.Equal(new[] { "Maps" }, ((Dictionary<string, string>)OptionsManager.GetObject("FolderLocations", null)).Keys);
        }

        [Fact]
        public void HostsAreAddedLocatedKeptAcrossRestartsAndDeleted()
        {
            WriteConfig("Tablet 5");
            // Values from the three runs, collected in order and compared all at once at the end.
            var seen = new List<object>();
            RunProgram(form =>
            {
                ComboBox hosts = Find<ComboBox>(form, "hostsCombo");
                seen.Add(hosts.Text);
                Find<TextBox>(form, "portBox").Text = "8123";
                // Registered before the add click, because the host name dialog blocks that click
                // until it is answered.
                WhenShown<HostNameForm>(dialog => true, dialog =>
                {
                    Find<TextBox>(dialog, "hostNameBox").Text = "localhost";
                    dialog.AcceptButton.PerformClick();
                });
                Find<Button>(form, "addHostButton").PerformClick();
                seen.Add(hosts.Text);
                seen.Add(Find<Button>(form, "connectButton").Enabled);
            });
            RunProgram(form =>
            {
                ComboBox hosts = Find<ComboBox>(form, "hostsCombo");
                seen.Add(hosts.Text);
                seen.Add(Find<TextBox>(form, "portBox").Text);
                seen.Add(Find<Button>(form, "connectButton").Enabled);
                // After a restart, the first item is the prompt. Deleting the selected host
                // therefore leaves one item.
                seen.Add(hosts.Items[0]);
                Find<Button>(form, "deleteHostButton").PerformClick();
                seen.Add(hosts.Items.Count);
            });
            RunProgram(form => seen.Add(Find<ComboBox>(form, "hostsCombo").Text));

            // Run 1: no hosts, then localhost added with connect enabled. Run 2: localhost
            // reselected with port 8123 and connect enabled; the prompt is item 0 and one item is
            // left after delete. Run 3: no hosts again.
            Assert.Equal(new object[]
            {
                Resources.NoHostsFound, "localhost", true,
                "localhost", "8123", true, Resources.SelectHostPrompt, 1,
                Resources.NoHostsFound
            }, seen);
        }

        [Fact]
        public void ThePortIsKeptPerHostAndAnEmptyPortDisablesConnect()
        {
            WriteConfig("Tablet 6");
            OptionsManager.LoadOptions();
            OptionsManager.SetValue("Hosts", new List<string> { "localhost" });
            OptionsManager.SaveOptions();
            var seen = new List<object>();
            RunProgram(form =>
            {
                ComboBox hosts = Find<ComboBox>(form, "hostsCombo");
                TextBox port = Find<TextBox>(form, "portBox");
                Button connect = Find<Button>(form, "connectButton");
                // Index 0 is the prompt, so index 1 is localhost. It has no saved port and shows
                // the default 8000.
                hosts.SelectedIndex = 1;
                seen.Add(port.Text);
                port.Text = "9000";
                seen.Add(connect.Enabled);
                port.Text = string.Empty;
                seen.Add(connect.Enabled);
                // Switching away and back reloads localhost's port as 9000, so emptying the box
                // afterwards did not overwrite it.
                hosts.SelectedIndex = 0;
                hosts.SelectedIndex = 1;
                seen.Add(port.Text);
            });

            Assert.Equal(new object[] { "8000", true, false, "9000" }, seen);
        }

        [Fact]
        public void CancelOnTheStatusStripResetsTheStatus()
        {
            WriteConfig("Tablet 7");
            bool shownAtStart = false, shownAfter = true, hostsEnabled = false;
            RunProgram(form =>
            {
                // The cancel item belongs to the strip's Items, not to Controls, so it is looked
                // up by key there.
                ToolStripItem cancel = Find<StatusStrip>(form, "statusStrip1").Items["cancelButton"];
                shownAtStart = cancel.Visible;
                // Disabled first so the test can see the cancel click enable it again.
                Find<ComboBox>(form, "hostsCombo").Enabled = false;
                cancel.PerformClick();
                shownAfter = cancel.Visible;
                hostsEnabled = Find<ComboBox>(form, "hostsCombo").Enabled;
            });

            Assert.True(shownAtStart);
            Assert.False(shownAfter);
            Assert.True(hostsEnabled);
        }

        [Fact]
        public void ARefusedConnectionDisconnectsAndRestoresTheControls()
        {
            WriteConfig("Tablet 8");
            var names = new[] { "connectButton", "addHostButton", "deleteHostButton", "hostsCombo", "portBox", "disconnectButton" };
            bool[] enabled = null;
            bool errorShown = false;
            RunProgram(form =>
            {
                foreach (string name in names)
                    Find<Control>(form, name).Enabled = name == "disconnectButton";
                // Reflection reads the form's private _device field to feed it a response
                // directly.
                var device = (Device)typeof(DeviceForm).GetField("_device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The false argument makes this a refused response. Afterwards every listed
                // control except disconnect is expected to be enabled.
                device.ConnectionResponse(new DeviceStatus { PeerName = "office", DeviceType = PeerDeviceType.Host }, device.Id, false);
                enabled = names.Select(name => Find<Control>(form, name).Enabled).ToArray();
                // Connect is enabled while the prompt is selected; its failure is shown.
                WhenShown<Form>(box => box.Text == Resources.ErrorCaption, box => { errorShown = true; box.Close(); });
                Find<Button>(form, "connectButton").PerformClick();
            });

            Assert.Equal(new[] { true, true, true, true, true, false }, enabled);
            Assert.True(errorShown);
        }

        [Fact]
        public void OptionsSurviveASaveAndLoad()
        {
            OptionsManager.LoadOptions();
            var hosts = new List<string> { "office" };
            OptionsManager.SetValue("Hosts", hosts);
            OptionsManager.SetValue("PortNumber:office", "8001");
            // Before any save, GetObject returns the very list instance passed to SetValue.
            Assert.Same(hosts, OptionsManager.GetObject("Hosts", null));
            OptionsManager.SaveOptions();
            // Set after the save, so it is not persisted. The LoadOptions below replaces the
            // in-memory values, so the lookup falls back to its null default.
            OptionsManager.SetValue("PreviousHost", "office");

            OptionsManager.LoadOptions();
            Assert.Equal(hosts, OptionsManager.GetObject("Hosts", null));
            Assert.Equal("8001", OptionsManager.GetString("PortNumber:office", "8000"));
            // A key that was never set returns the default passed in.
            Assert.Equal("8000", OptionsManager.GetString("PortNumber:other", "8000"));
            Assert.Null(OptionsManager.GetString("PreviousHost", null));
        }
    }

    /// <summary>
    /// Under Mono, the quit message that Application.Exit posts while the window loads goes to the
    /// first thread that used the display, and each run here has a thread of its own. So the test
    /// whose program ends that way (Cancel on the first run) goes first.
    /// </summary>
    public class FirstRunGoesFirst : ITestCaseOrderer
    {
        /// <summary>
        /// Sorts on a bool key, where false orders before true. Only the named test gets false, so
        /// it goes first, and OrderBy's stable sort keeps the other tests in their incoming order.
        /// </summary>
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(testCase => testCase.TestMethod.Method.Name != nameof(ProgramTests.FirstRunAsksForTheApplicationsAndCancelExits));
        }
    }
}
