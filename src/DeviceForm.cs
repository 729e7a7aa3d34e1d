/*
 * Runs a peer-connection session against a Device object. On load it creates the device, runs
 * application discovery to build a config when Config.xml is missing (or restores folder locations
 * from saved options otherwise), starts the device and fills hostsCombo with saved host names
 * after a placeholder string at index 0. Choosing a host loads that host's port from options,
 * remembers it as the previous host and asks the device to resolve it; results come back through
 * HostsChanged, which rebuilds HostInfo entries and re-enables Connect. Connect and Disconnect
 * change button state directly or through the device's Connected event. Options keys
 * "PortNumber:<host>", "Hosts", "PreviousHost" and "FolderLocations" are shared across the
 * handlers, and InternalChangingPortnumber marks port writes made by code rather than by the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Linq;

using Trimble.DiskIO;
using Trimble.Vce.DeviceIo;
using System.Text;

namespace DevicePeerApplication
{
    internal partial class DeviceForm : Form
    {
        #region Fields

        /// <summary>
        /// Created in OnLoad and set to null in OnClosed; Disconnect checks for null, the other
        /// handlers assume it exists.
        /// </summary>
        private Device _device;
        /// <summary>
        /// Host names persisted under "Hosts" when the form closes; the add and delete buttons and
        /// the "No" answer in _device_HostsChanged keep it in step with the combo entries from
        /// index 1 on.
        /// </summary>
        private List<string> _hosts;
        /// <summary>
        /// Written only in OnLoad, from the trimmed port text handed to the device at start-up.
        /// </summary>
        string port; 
        #endregion

        #region Ctors

        public DeviceForm()
        {
            this.InitializeComponent();
            // False means edits to portBox are user edits and get saved per host; it is set true
            // only around code that assigns portBox.Text.
            this.InternalChangingPortnumber = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Kept in options so the next start can preselect the same host; set to null whenever the
        /// placeholder is selected.
        /// </summary>
        private string PreviousHost
        {
            get { return OptionsManager.GetString("PreviousHost", null); }
            set { OptionsManager.SetValue("PreviousHost", value); }
        }

        

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The label's resource text is used as a format string, with {0} filled by the product
            // version.
            verLabel.Text = string.Format(verLabel.Text, Application.ProductVersion); 
           

            _device = new Device(); 

             // Points the device at the per-user app data folder, the same folder checked for
             // Config.xml below.
             _device.ConfigPath = SearchPath.UserAppDataPath; 
            OptionsManager.LoadOptions();

            // First run: discovery builds the device config; a null result exits the application
            // before any events are wired or the device is started.
            if (!File.Exists((Path.Combine(SearchPath.UserAppDataPath, "Config.xml"))))
            {
                var dc = ApplicationUtility.FindApplications(_device);
                if (dc == null)
                {
                    Application.Exit();
                    return; 
                }

                _device.SaveDeviceConfig(dc);

                // The folder locations filled by discovery go both to the device and into options,
                // so later starts take the else branch and reuse them.
                _device.FolderLocations = ApplicationUtility.folderLocations;
                OptionsManager.SetValue("FolderLocations", ApplicationUtility.folderLocations);
            }
            else
            {
                // Later starts restore the saved dictionary, falling back to an empty one when
                // none was stored.
                _device.FolderLocations = (Dictionary<string, string>)OptionsManager.GetObject("FolderLocations", new Dictionary<string, string>());
            }


            // NetworkChange raises its events off the UI thread, so the handler marshals
            // Disconnect onto the form's thread with BeginInvoke.
            NetworkChange.NetworkAvailabilityChanged +=new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
            
            _device.Connected += _device_Connected;

            // Started only after the Connected handler is attached and the config and folder
            // locations are in place.
            _device.Start();

            string name = _device.GetDeviceName();
            if (name == null)
            {
                deviceNameBox.Text = Resources.ConfigNotFound;
            }
            else
            {
                deviceNameBox.Text = name;
            }

            connectButton.Enabled = true;
            disconnectButton.Enabled = false;

            // HostInfo entries show their PeerName; the placeholder string at index 0 shows as
            // itself.
            hostsCombo.DisplayMember = "PeerName";

            // Index 0 is a placeholder string (NoHostsFound when the list is empty, otherwise
            // SelectHostPrompt); FindHost and FindPeer start at index 1 because of it.
            _hosts = (List<string>)OptionsManager.GetObject("Hosts", new List<string>());
            if (_hosts.Count == 0)
            {
                hostsCombo.Items.Add(Resources.NoHostsFound);
            }
            else
            {
                hostsCombo.Items.Add(Resources.SelectHostPrompt);
                foreach (var host in _hosts)
                {
                    hostsCombo.Items.Add(new HostInfo(host));
                }
            }

            int n;
            // n is -1 when there is no previous host or it is no longer in the list.
            FindPeer(PreviousHost, out n);
            // The one-shot initial handler is attached before SelectedIndex is set, because
            // selecting a host starts resolution and its first result must reach that handler.
            if (n < 0)
            {
                hostsCombo.SelectedIndex = 0;
                _device.HostsChanged += _device_HostsChanged;
            }
            else
            {
                _device.HostsChanged += _device_InitialHostsChanged;
                hostsCombo.SelectedIndex = n;
            }

            this.Text = "TabletSync";


            // Display and set port number
            try {
            // The flag keeps portBox_TextChanged from saving this value back; finally clears it
            // even if reading options throws. Missing keys give "8000".
            InternalChangingPortnumber = true;
            string key = string.Format("PortNumber:{0}", hostsCombo.Text.Trim());
            portBox.Text = Trimble.DiskIO.OptionsManager.GetString(key, "8000");
            }  finally  
            {
               InternalChangingPortnumber = false;   
            }

            // The port goes to the device only when the box is not empty.
            if (!string.IsNullOrEmpty(portBox.Text)) {
                port = portBox.Text.Trim();
                _device.SetPort(port);
            }
        }

        void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Only loss of availability is handled; regaining it does nothing.
            if (!e.IsAvailable)
            {
                this.BeginInvoke(new MethodInvoker(Disconnect));
            }
        }

        /// <summary>
        /// IsConnected decides the state: when connected, host, port and host list editing are
        /// locked and the status shows the combo text; otherwise all of them are unlocked and the
        /// status is hidden.
        /// </summary>
        private void _device_Connected(object sender, EventArgs e)
        {
           
            if (_device.IsConnected)
            {
                connectButton.Enabled = false;
                disconnectButton.Enabled = true;
                portBox.Enabled = false;
                hostsCombo.Enabled = false;
                statusLabel.Text = string.Format(Resources.ConnectedStatus, hostsCombo.Text);
                 
                statusLabel.Visible = true;
                addHostButton.Enabled = false;
                deleteHostButton.Enabled = false;
            }
            else
            {
                connectButton.Enabled = true;
                disconnectButton.Enabled = false;
                statusLabel.Visible = false;
                addHostButton.Enabled = true;
                deleteHostButton.Enabled = true;
                hostsCombo.Enabled = true;
                portBox.Enabled = true;
            }
        }
       
        /// <summary>
        /// Builds the path by plain concatenation, so a Value of "C:\Data\" and Key "App" gives
        /// "C:\Data\App\RegFile.txt". An empty FolderLocations makes ElementAt throw, and every
        /// exception is swallowed so connecting continues.
        /// </summary>
        private void WriteRegistryToFolderLocation()
        {
            try
            {
                var kvp = _device.FolderLocations.ElementAt(0);
                var file = kvp.Value + kvp.Key + "\\RegFile.txt";

                if (File.Exists(file))
                {
                    File.Delete(file);
                }

                var fs = new FileStream(file, FileMode.Create);
                fs.Close();

                writeLog(file, _device.GetRegKeyValue());
            }
            catch (Exception)
            {
                // fail to write registry to file, ignore it      
            }
        }

        /// <summary>
        /// StreamWriter with a path creates or overwrites the file; the text is written followed by
        /// a newline.
        /// </summary>
        private void writeLog(string file, string text)
        {
            using (StreamWriter writer = new StreamWriter(file))
            {
                writer.WriteLine(text);
            }
        }

       
        // This is for the first resolution only
        void _device_InitialHostsChanged(object sender, HostsChangedArgs e)
        {
            // Swaps itself out so every later result goes to the regular handler; an empty first
            // result just selects the placeholder without asking the user.
            _device.HostsChanged -= _device_InitialHostsChanged;
            _device.HostsChanged += _device_HostsChanged;
            if (e.Hosts.Length == 0)
            {
                hostsCombo.SelectedIndex = 0;
            }
            else
            {
                _device_HostsChanged(sender, e);
            }
        }

        /// <summary>
        /// Three cases: no hosts asks the user whether to keep the entry; exactly one host with a
        /// change other than hostResolved is merged into an existing entry; anything else replaces
        /// the peer's entry with one built from all reported hosts.
        /// </summary>
        private void _device_HostsChanged(object sender, HostsChangedArgs e)
        {
            HostInfo hostInfo = null;
            if (e.Hosts.Length == 0)
            {
                string msg = string.Format(Resources.HostNotFound, e.PeerName);

                DialogResult result = MessageBox.Show(this, msg, Resources.HostNotFoundCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                // Yes keeps the entry; No removes it from both the combo and _hosts. Either way
                // the placeholder is selected afterwards.
                if (result == DialogResult.Yes)
                {
                    hostsCombo.SelectedIndex = 0;
                }
                else
                {
                    int n;
                    hostsCombo.Items.Remove(FindPeer(e.PeerName, out n));
                    _hosts.Remove(e.PeerName);
                }
                hostsCombo.SelectedIndex = 0;
            }
            else if (e.Hosts.Length == 1 && (e.ChangeType != HostChangeType.hostResolved))
            {
                int n;
                // First try to find by instance id;
                hostInfo = FindHost(e.Hosts[0].InstanceId, out n);
                // No entry holds this instance id, so the host is added to the entry with the same
                // peer name, or for hostAdded a new entry is appended to the combo only, not to
                // _hosts.
                if (hostInfo == null)
                {
                    // Second, just found by peer name
                    hostInfo = FindPeer(e.PeerName, out n);
                    if (hostInfo != null)
                    {
                        hostInfo.Add(e.Hosts[0]);
                    }
                    else if (e.ChangeType == HostChangeType.hostAdded)
                    {
                        hostInfo = new HostInfo(e.Hosts);
                        hostsCombo.Items.Add(hostInfo);
                    }
                }
                else if (hostInfo != null && e.ChangeType == HostChangeType.hostRemoved)
                {
                    // Removing the last instance leaves the entry in the list but moves the
                    // selection to the placeholder; nulling hostInfo skips the Connect re-enable
                    // below.
                    hostInfo.Remove(hostInfo.FindId(e.Hosts[0].InstanceId));
                    if (hostInfo.Count == 0)
                    {
                        hostInfo = null;
                        hostsCombo.SelectedIndex = 0;
                        hostsCombo.Enabled = true;
                    }
                }
            }
            else
            {
                int n;
                HostInfo toRemove = FindPeer(e.PeerName, out n);
                if (toRemove != null)
                {
                    hostInfo = new HostInfo(e.Hosts);
                    // The handler is detached while the item is replaced so the replacement cannot
                    // re-enter hostsCombo_SelectedIndexChanged and start another resolution.
                    hostsCombo.SelectedIndexChanged -= hostsCombo_SelectedIndexChanged;
                    hostsCombo.Items[n] = hostInfo;
                    hostsCombo.SelectedIndexChanged += hostsCombo_SelectedIndexChanged;
                }
            }

            // Connect is re-enabled only when the updated entry is the one selected; index 0 is
            // excluded first so the cast applies to a HostInfo.
            if (hostInfo != null && hostsCombo.SelectedIndex != 0 && ((HostInfo)hostsCombo.SelectedItem).PeerName == hostInfo.PeerName)
            {
                connectButton.Enabled = true;
                disconnectButton.Enabled = false;
                portBox.Enabled = true;
            }

            // Any resolution result ends the locating state shown in the status strip.
            statusLabel.Visible = false;
            progressBar.Visible = false;
            cancelButton.Visible = false;
        }

        /// <summary>
        /// Returns the first entry holding the instance id and its index, or null with n set to -1.
        /// </summary>
        private HostInfo FindHost(Guid instanceId, out int n)
        {
            for (int i = 1; i < hostsCombo.Items.Count; i++)
            {
                HostInfo r = hostsCombo.Items[i] as HostInfo;
                if (r.FindId(instanceId) != null)
                {
                    n = i;
                    return r;
                }
            }
            n = -1;
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on PeerName; a null peerName matches nothing and yields -1.
        /// </summary>
        private HostInfo FindPeer(string peerName, out int n)
        {
            for (int i = 1; i < hostsCombo.Items.Count; i++)
            {
                if (((HostInfo)hostsCombo.Items[i]).PeerName.Equals(peerName))
                {
                    n = i;
                    return (HostInfo)hostsCombo.Items[i];
                }
            }
            n = -1;
            return null;
        }

        /// <summary>
        /// NetworkChange is static, so the handler is removed here or the event would keep
        /// referencing this closed form. Hosts are stored before Program saves options after
        /// Application.Run returns.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
            OptionsManager.SetValue("Hosts", _hosts);
            _device.Disconnect();
            base.OnClosed(e);
            _device.Stop();
            _device = null;
        }

        /// <summary>
        /// Shared by the Disconnect button, form closing, network loss and host deletion; the UI is
        /// unlocked only if the device reports it is no longer connected.
        /// </summary>
        private void Disconnect()
        {
            if (_device != null)
            {
                _device.Disconnect();
                if (!_device.IsConnected)
                {
                    connectButton.Enabled = true;
                    disconnectButton.Enabled = false;
                    statusLabel.Visible = false;
                    hostsCombo.Enabled = true;
                    portBox.Enabled = true;
                    addHostButton.Enabled = true;
                    deleteHostButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// FormClosing runs before OnClosed, which disconnects the device again before stopping it.
        /// </summary>
        private void DeviceForm_FormClosing(object sender, EventArgs e)
        {
            Disconnect();
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Connect is disabled first so repeated clicks cannot start a second attempt; the registry
        /// file is written and the port set before connecting.
        /// </summary>
        private void connectButton_Click(object sender, EventArgs e)
        {
            connectButton.Enabled = false;
          
            WriteRegistryToFolderLocation();
             
            _device.SetPort(portBox.Text.Trim());

            if (_device != null)
            {
                try
                {
                    // Connects using every resolved host held by the selected entry; exceptions
                    // are shown to the user instead of propagating.
                    _device.Connect(((HostInfo)hostsCombo.SelectedItem).ToArray());
                }
                catch (Exception exception)
                {
                    MessageBox.Show(this, exception.Message, Resources.ErrorCaption);
                }
            }

            // While still connecting, the button stays disabled and the Connected event sets the
            // final state.
            if (!_device.IsConnecting)
            {
                connectButton.Enabled = true;
            }
        }

        /// <summary>
        /// A real host (index above 0) loads its saved port with saving suppressed, then, if a port
        /// is present, is remembered and resolved. The placeholder or an empty port clears the
        /// previous host and resets the buttons.
        /// </summary>
        void hostsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Display and set port number
            if (hostsCombo.SelectedIndex > 0) 
            {
                try
                {
                    InternalChangingPortnumber = true;
                    string key = string.Format("PortNumber:{0}", hostsCombo.Text.Trim());
                    portBox.Text = Trimble.DiskIO.OptionsManager.GetString(key, "8000");
                }
                finally
                {
                    InternalChangingPortnumber = false;
                }
            }

            if (hostsCombo.SelectedIndex > 0 && !string.IsNullOrEmpty(portBox.Text))
            {
                deleteHostButton.Enabled = true;
                settingsButton.Enabled = false;
                statusLabel.Text = Resources.LocateHostStatus;
                PreviousHost = ((HostInfo)hostsCombo.SelectedItem).PeerName;
                 _device.ResolveDevice(((HostInfo)hostsCombo.SelectedItem).PeerName);
            }
            else
            {
                PreviousHost = null;

                disconnectButton.Enabled = false;
                statusLabel.Visible = false;
                progressBar.Visible = false;
                deleteHostButton.Enabled = false;
                settingsButton.Enabled = true;
                connectButton.Enabled = false;
                portBox.Enabled = true;

                // Detached while Items[0] is rewritten so the change does not re-enter this
                // handler; a count of 1 means only the placeholder remains.
                hostsCombo.SelectedIndexChanged -= hostsCombo_SelectedIndexChanged;
                if (hostsCombo.Items.Count == 1)
                {
                    hostsCombo.Items[0] = Resources.NoHostsFound;
                }
                else
                {
                    hostsCombo.Items[0] = Resources.SelectHostPrompt;
                }
                hostsCombo.SelectedIndexChanged += hostsCombo_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Only resets the status strip and unlocks the combo; nothing is sent to the device.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                 hostsCombo.Enabled = true;
                 statusLabel.Visible = false;
                 progressBar.Visible = false;
                 cancelButton.Visible = false;
             }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disconnects first, then selects the placeholder before removing the entry so the removed
        /// item is no longer selected.
        /// </summary>
        private void deleteHostButton_Click(object sender, EventArgs e)
        {
            Disconnect();
            HostInfo host = (HostInfo)hostsCombo.SelectedItem;
            _hosts.Remove(host.PeerName);
            hostsCombo.SelectedIndex = 0;
            hostsCombo.Items.Remove(host);
        }

        /// <summary>
        /// The current port text is saved as the new host's port under its trimmed name, the same
        /// key format that selection reads back.
        /// </summary>
        private void addHostButton_Click(object sender, EventArgs e)
        {
            HostNameForm nameForm = new HostNameForm();
            if (nameForm.ShowDialog() == DialogResult.OK)
            {
                hostsCombo.Items.Add(new HostInfo(nameForm.HostName));
                _hosts.Add(nameForm.HostName);

                // Save port number
                string hostName = nameForm.HostName.Trim();
                if (!string.IsNullOrEmpty(hostName))
                {
                    string key = string.Format("PortNumber:{0}", hostName);
                    OptionsManager.SetValue(key, portBox.Text);
                }

                // Setting Text selects the matching new entry, which runs the selection handler
                // and starts resolution.
                hostsCombo.Text = nameForm.HostName;
            }
        }

        /// <summary>
        /// Reruns discovery starting from the current config; a null result changes nothing,
        /// otherwise the config, the displayed name and the saved folder locations are updated.
        /// </summary>
        private void settingsButton_Click(object sender, EventArgs e)
        {
            var dc = ApplicationUtility.FindApplications(_device, _device.GetDeviceConfig());
            if (dc != null)
            {
                _device.SaveDeviceConfig(dc);
                deviceNameBox.Text = dc.DeviceName;
                OptionsManager.SetValue("FolderLocations", ApplicationUtility.folderLocations);
            }
        }


        //text box  
        private bool InternalChangingPortnumber { get; set; }

        /// <summary>
        /// Writes made by code return early and leave Connect as it was. A user edit with a host
        /// selected saves the port for that host and enables Connect; an empty box or the
        /// placeholder disables it.
        /// </summary>
        private void portBox_TextChanged(object sender, EventArgs e)
        {
            if (this.InternalChangingPortnumber)
            {
                return;
            }
            if (!string.IsNullOrEmpty(portBox.Text) && hostsCombo.SelectedIndex > 0)
            {
                string key = string.Format("PortNumber:{0}", hostsCombo.Text.Trim());
                OptionsManager.SetValue(key, portBox.Text);
 
                connectButton.Enabled = true;
            }
            else
            {
                 connectButton.Enabled = false;
             }
        }
    

    }
}
