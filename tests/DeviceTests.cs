/*
 * xUnit tests that drive Device against a shared folder built under the temp directory, plus one
 * check of HostInfo. Device is reached through the IDeviceClient file-service calls and through
 * its peer messages. xUnit makes a new class instance for each test, so the constructor gives each
 * test a fresh folder holding Share/Jobs/a.job, with "Share" mapped to it. The assembly attribute
 * runs the tests one at a time. File calls carry state: OpenFile picks the file that later
 * ReadFile, WriteFile and CloseFile act on, so the tests keep that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevicePeerApplication;
using Trimble.Vce.DeviceIo;
using Trimble.Vce.DeviceIo.PeerWcfComm;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevicePeerApplication.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// A separator is appended to match the form that ApplicationUtility.folderLocations
        /// stores: a shared folder's parent, ending in a separator.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly Device _device = new Device();

        public DeviceTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Share", "Jobs"));
            File.WriteAllText(Path.Combine(_root, "Share", "Jobs", "a.job"), "job");
            // Host paths that begin with "Share" resolve under _root, so "Share/Jobs/a.job" means
            // _root/Share/Jobs/a.job.
            _device.FolderLocations = new Dictionary<string, string> { { "Share", _root } };
            _device.ConfigPath = Path.Combine(_root, "Config");
        }

        [Fact]
        public void FileServiceListsReadsWritesAndDeletesInTheSharedFolders()
        {
            IDeviceClient client = _device;
            Assert.Equal(new[] { "Jobs" }, client.GetFileList(string.Empty).Select(f => f.Name));
            var job = client.GetFileList("Share/Jobs").Single();
            // The listed Path uses the platform separator although the request used '/'; Size 3 is
            // the length of "job".
            Assert.Equal(Path.Combine("Share", "Jobs", "a.job"), job.Path);
            Assert.Equal(3, job.Size);

            client.OpenFile("Share/Jobs/new.txt", true);
            byte[] text = Encoding.ASCII.GetBytes("hello world");
            client.WriteFile(text, text.Length);
            client.CloseFile();
            client.OpenFile("Share/Jobs/new.txt", false);
            byte[] first, last;
            // "hello world" is 11 bytes, so the first read of 8 gives "hello wo" and the second
            // gives the 3 bytes left, "rld", whose shorter length marks the end.
            client.ReadFile(out first, 8);
            client.ReadFile(out last, 8);
            client.CloseFile();
            Assert.Equal("hello wo", Encoding.ASCII.GetString(first));
            Assert.Equal("rld", Encoding.ASCII.GetString(last));
            // Once the file is closed, another read is expected to throw.
            Assert.Throws<ArgumentException>(() => client.ReadFile(out first, 8));

            DateTime date = new DateTime(2020, 1, 2, 3, 4, 5);
            Assert.True(client.SetFileModifyDate("Share/Jobs/new.txt", date));
            Assert.Equal(date, client.GetFileModifyDate("Share/Jobs/new.txt"));
            // A missing file gives false here, an empty version below and DateTime.MinValue after
            // deletion, rather than exceptions.
            Assert.False(client.SetFileModifyDate("Share/Jobs/none.txt", date));
            Assert.Equal(string.Empty, client.GetFileVersion("Share/Jobs/none.dll"));

            client.DeleteFile("Share/Jobs/new.txt");
            Assert.Single(client.GetFileList("Share/Jobs"));
            Assert.Equal(DateTime.MinValue, client.GetFileModifyDate("Share/Jobs/new.txt"));

            client.SaveDeviceConfig(new DeviceConfig { DeviceName = "Tablet 7" });
            Assert.Equal("Tablet 7", client.GetDeviceConfig().DeviceName);
        }

        [Fact]
        public void GetFullPathMapsASharedFolderAndRefusesPathsOutsideIt()
        {
            Assert.Equal(Path.Combine(_root, "Share", "Jobs", "a.job"), _device.GetFullPath("Share/Jobs/a.job"));
            // The leading separator is dropped and the shared name matches "Share" regardless of
            // case, while the result keeps the case the caller typed.
            Assert.Equal(Path.Combine(_root, "share", "a.job"), _device.GetFullPath(Path.DirectorySeparatorChar + "share/a.job"));
            Assert.Null(_device.GetFullPath("Share/../../secret.txt"));
            Assert.Null(_device.GetFullPath("Other/a.job"));

            // A fully qualified path is served only inside a mapped folder.
            IDeviceClient client = _device;
            // _root without its trailing separator, plus ".txt", names a file beside the temp
            // folder, outside every mapped folder.
            string outside = _root.TrimEnd(Path.DirectorySeparatorChar) + ".txt";
            File.WriteAllText(outside, "secret");
            // Fully qualified paths are refused outside the mapping and accepted inside it.
            Assert.ThrowsAny<ArgumentException>(() => client.OpenFile(outside, false));
            Assert.Empty(client.GetFileList(Path.GetDirectoryName(outside)));
            client.OpenFile(Path.Combine(_root, "Share", "Jobs", "a.job"), false);
            client.CloseFile();
            Assert.Single(client.GetFileList(Path.Combine(_root, "Share", "Jobs")));
        }

        [Fact]
        public void StoppedHostIsRemovedAndOtherDiscoveriesAreIgnored()
        {
            var changes = new List<HostsChangedArgs>();
            _device.HostsChanged += (sender, e) => changes.Add(e);
            var host = new DeviceStatus { InstanceId = Guid.NewGuid(), DeviceType = PeerDeviceType.Host, PeerName = "office" };

            host.State = DeviceState.Idle;
            // Only the known host stopping should raise HostsChanged: its Idle discovery and the
            // Stopped one with no name or id raise nothing.
            _device.DeviceDiscovery(host);
            host.State = DeviceState.Stopped;
            _device.DeviceDiscovery(new DeviceStatus { DeviceType = PeerDeviceType.Host, State = DeviceState.Stopped });
            _device.DeviceDiscovery(host);

            HostsChangedArgs change = Assert.Single(changes);
            Assert.Equal(HostChangeType.hostRemoved, change.ChangeType);
            Assert.Equal("office", change.PeerName);
            Assert.Same(host, Assert.Single(change.Hosts));
        }

        [Fact]
        public void HostInfoKeepsThePeerNameOfItsLastEntry()
        {
            var status = new DeviceStatus { InstanceId = Guid.NewGuid(), PeerName = "office" };
            var hostInfo = new HostInfo(new[] { status });
            Assert.Same(status, hostInfo.FindId(status.InstanceId));

            hostInfo.Remove(status);
            Assert.Empty(hostInfo);
            Assert.Equal("office", hostInfo.PeerName);
            Assert.Equal(string.Empty, new HostInfo(new DeviceStatus[0]).PeerName);
        }
    }
}
