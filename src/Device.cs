/*
 * Runs this machine as a WCF net.tcp peer and then serves files to the remote side. Connect hosts
 * an IDevicePeer endpoint, opens a client channel to the first given peer and sends it a
 * connection request. An accepted ConnectionResponse for this instance's id opens a second,
 * streamed IDeviceClient host at HostAddress and raises Connected. Remote calls then list, date,
 * read, write and delete files, with relative paths mapped to local roots through FolderLocations.
 * Reads and writes share one open stream, so OpenFile must come before ReadFile or WriteFile.
 * State changes are announced to the peer over the same channel that carries connection requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using Trimble.DiskIO;
using Trimble.Vce.DeviceIo;
using Trimble.Vce.DeviceIo.PeerWcfComm;
using FileInfo = Trimble.Vce.DeviceIo.FileInfo;

namespace DevicePeerApplication
{
    /// <summary>
    /// Single instance mode is required because both hosts are built with ServiceHost(this), so
    /// this one object serves every call on both endpoints.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class Device : IDevicePeer, IDeviceClient
    {
        /// <summary>
        /// Listens for IDevicePeer calls; opened by Connect and aborted by Disconnect.
        /// </summary>
        private ServiceHost _peerHost;
        /// <summary>
        /// Hosts the IDeviceClient file service once a connection is accepted; IsConnected is
        /// simply whether this is non-null.
        /// </summary>
        private ServiceHost _deviceHost;
        private readonly Guid _id;
        /// <summary>
        /// Volatile because service calls and UI code may read and write it on different threads;
        /// GetStatus copies it into every announcement.
        /// </summary>
        private volatile DeviceState _state;
        private string _port;
        /// <summary>
        /// Hosts that accepted a connection, keyed by InstanceId; filled in ConnectionResponse,
        /// pruned by HandleDiscovery and emptied by Disconnect.
        /// </summary>
        private readonly Dictionary<Guid, DeviceStatus> _hosts = new Dictionary<Guid, DeviceStatus>();

        /// <summary>
        /// Client proxy to the remote peer, used to send discovery, connection requests and
        /// responses; replaced on each Connect.
        /// </summary>
        private IDevicePeer _peerChannel;

        private NetTcpBinding tcpBinding;

        internal delegate void HostsChangedHandler(object sender, HostsChangedArgs e);

        internal event HostsChangedHandler HostsChanged;
        internal event EventHandler Connected;
        public bool IsConnecting;

        internal string Name { get; set; }
        public Dictionary<string, string> FolderLocations { get; set; }
        public string ConfigPath { get; set; }

        internal Guid Id
        {
            get { return _id; }
        }

        internal DeviceState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Returns a copy of the values, so callers can iterate while _hosts changes.
        /// </summary>
        internal DeviceStatus[] Hosts
        {
            get { return _hosts.Values.ToArray(); }
        }

        internal Device()
        {
            _id = Guid.NewGuid();
            _state = DeviceState.Stopped;
            FolderLocations = new Dictionary<string, string>();

        }

        internal bool IsConnected
        {
            get { return _deviceHost != null; }
        }

        internal string HostAddress
        {
            get { return "net.tcp://" + getIPAddress(Dns.GetHostName()) + ":" + _port + "/MyService"; }
        }

        /// <summary>
        /// Method to return the ipaddress for the mobile
        /// </summary>
        internal string getIPAddress(string hostName)
        {
            // Addresses are scanned in DNS order; IPv6 entries are skipped and the result is null
            // if no IPv4 address exists.
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            String IpAddress=null;
            for (int i = 0; i < addresses.Length; i++)
            {
               
               
                if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    IpAddress = addresses[i].ToString();

                    break;
                }
            }
             return IpAddress;
        }

        /// <summary>
        /// The port is shared by every address this class builds, local and remote, so it must be
        /// set before Connect or HostAddress are used.
        /// </summary>
        internal void SetPort(string port)
        {
            _port = port;
        }

        internal void Start()
        {
            _state = DeviceState.Idle;
        }

        internal string GetDeviceName()
        {
            // Cleared first so a failed config read returns null rather than the previous name.
            Name = null;
            DeviceConfig deviceConfig = GetDeviceConfig();
            if(deviceConfig != null)
            {
                Name = deviceConfig.DeviceName ;
            }
            return Name;
        }

        /// <summary>
        /// Builds the status this instance advertises; it always reports itself as a Peer and
        /// carries the current _state.
        /// </summary>
        private DeviceStatus GetStatus()
        {
            return new DeviceStatus
                       {
                           InstanceId = _id,
                           State = _state,
                           HostAddress= HostAddress,
                           DeviceType = PeerDeviceType.Peer,
                           HostApplicationName = "TabletSync",
                           PeerName = Dns.GetHostName()
                       };
        }

        void pn_Online(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ChangeState sends a discovery message over the channel; any failure there is swallowed
        /// so Stop never throws.
        /// </summary>
        internal void Stop()
        {
            try
            {
                ChangeState(DeviceState.Stopped);
            }
            catch (Exception)
            {
                
            }
        }

        void ChannelClosed(IAsyncResult result)
        {
            
        }

        /// <summary>
        /// Only statuses[0] is contacted; an empty or null array does nothing.
        /// </summary>
        internal void Connect(DeviceStatus[] statuses)
        {
            if (statuses == null || statuses.Length == 0)
            {
                return;
            }

            IsConnecting = true;
            try
            {
                
                // Tears down any earlier session so the local listener address can be opened
                // again.
                if (_peerHost != null)
                {
                    Disconnect();
                }

                tcpBinding = new NetTcpBinding();
                tcpBinding.Security.Mode = SecurityMode.None;

                this._peerHost = new ServiceHost(this);
                // The peer endpoint uses the host name, while HostAddress uses the IPv4 address.
                this._peerHost.AddServiceEndpoint(typeof(IDevicePeer), tcpBinding, "net.tcp://" + Dns.GetHostName() + ":" + _port + "/MyTCPConnection");
                this._peerHost.Open();

                // Abort rather than Close so a faulted old channel cannot block the new
                // connection.
                if (_peerChannel != null)
                {
                    ((IClientChannel)_peerChannel).Abort();
                }

                // The remote address reuses the local _port, so both peers must listen on the same
                // port.
                var channelFactory = new ChannelFactory<IDevicePeer>(tcpBinding, "net.tcp://" + statuses[0].PeerName + ":" + _port + "/MyTCPConnection");
                _peerChannel = channelFactory.CreateChannel();
                ((IClientChannel)_peerChannel).Open();
                _state = DeviceState.Idle;
                DeviceStatus status = GetStatus();
                status.HostAddress = "net.tcp://" + getIPAddress(Dns.GetHostName()) + ":" + _port + "/MyService" ;
             

                // The request is addressed to the remote instance id; the answer comes back
                // through ConnectionResponse.
                _peerChannel.ConnectionRequest(status, statuses[0].InstanceId, true);
            
            }

            catch (Exception ex)
            {
                ex.Message.ToString();
                // Errors are shown to the user, not rethrown, and the finally block always clears
                // IsConnecting.
                MessageBox.Show(ex.Message, Resources.ErrorCaption);
            }
            finally
            {
                IsConnecting = false;
            }
        }


        /// <summary>
        /// Order: abort the peer host, announce Idle, tell each known host we are leaving, then in
        /// finally clear _hosts and abort the file host even if any earlier step threw.
        /// </summary>
        internal void Disconnect()
        {
            try
            {
                if (_peerHost != null)
                {
                    _peerHost.Abort();
                }
                _peerHost = null;
                ChangeState(DeviceState.Idle);
                foreach (var host in _hosts.Values)
                {
                    // If one request throws, the remaining hosts are skipped, but the finally
                    // block still runs.
                    _peerChannel.ConnectionRequest(GetStatus(), host.InstanceId, false);
                }
            }
            catch (Exception Ex)
            {
                Ex.ToString();
            }
            finally
            {
                _hosts.Clear();
                if (_deviceHost != null)
                {
                    _deviceHost.Abort();
                    _deviceHost = null;
                }
            }
        }

        void ChangeState(DeviceState state)
        {
            // Set before sending so GetStatus carries the new state.
            _state = state;
            // Send only while the channel is not Closed; send errors are ignored.
            if(((IClientChannel)_peerChannel).State != CommunicationState.Closed)
            {
                try
                {
                    _peerChannel.DeviceDiscovery(GetStatus());
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the full path of the given file by mapping it to the
        /// proper folder based on the FolderLocations keys
        /// </summary>
        public string GetFullPath(string folderPath)
        {
            // Matches case-insensitively on a character prefix after trimming leading separators;
            // the first matching key in enumeration order wins. Example: key \Jobs mapped to
            // C:\Data and input \Jobs\a.job gives C:\Data\Jobs\a.job, so the key stays in the
            // result. Since the match is on characters, \JobsOld also matches key \Jobs. A path
            // that escapes the root, such as \Jobs\..\..\x, yields null.
            foreach (string key in FolderLocations.Keys)
            {
                if (folderPath.TrimStart(Path.DirectorySeparatorChar).ToLower().StartsWith(key.TrimStart(Path.DirectorySeparatorChar).ToLower()))
                {
                    string combined = Path.Combine(FolderLocations[key], folderPath.TrimStart(Path.DirectorySeparatorChar));
                    return IsInsideFolder(FolderLocations[key], combined) ? combined : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks that the given path resolves to a location inside the given root folder
        /// </summary>
        private static bool IsInsideFolder(string rootFolder, string path)
        {
            // A trailing separator is added so root C:\Data does not accept C:\Database; an empty
            // root means the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(rootFolder) ? "." : rootFolder)
                .TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The candidate also gets a trailing separator, so the root folder itself counts as
            // inside.
            return (full.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)
                .StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the root folder for the given path that is mapped from the corresponding device folder
        /// </summary>
        private string GetRootPath(string folderPath)
        {
            // Same prefix rule as GetFullPath but without the containment check; its result is the
            // prefix stripped from listed paths.
            foreach (string key in FolderLocations.Keys)
            {
                if (folderPath.TrimStart(Path.DirectorySeparatorChar).ToLower().StartsWith(key.TrimStart(Path.DirectorySeparatorChar).ToLower()))
                {
                    return FolderLocations[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the install path from the registry
        /// </summary>
        public string GetRegKeyValue()
        {
            // Returns an empty string when the key is missing and null when the value is missing.
            RegistryKey Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Trimble\General Survey");
            string value = string.Empty;
            if (Key != null)
            {
                value = (string)Key.GetValue("Application Folder", null);
                Key.Close();
            }
            return value;
        }

        /// <summary>
        /// Three cases: a mapped relative path, the virtual root listing every mapped folder, or a
        /// fully qualified existing folder inside a mapped root; anything else yields an empty
        /// array.
        /// </summary>
        private FileInfo[] GetFilesInternal(string folderPath)
        {
            List<FileInfo> files = new List<FileInfo>();

            if (GetFullPath(folderPath) != null)
            {
                // Paths are reported relative to the mapped root, e.g. C:\Data\Jobs\a.job under
                // root C:\Data becomes \Jobs\a.job.
                RecurseFiles(GetRootPath(folderPath), GetFullPath(folderPath), files);
                return files.ToArray();
            }

            // An empty path or a lone separator lists the key subfolder of every mapping.
            if (folderPath == string.Empty || folderPath == Path.DirectorySeparatorChar.ToString())
            {
                foreach (KeyValuePair<string, string> pair in FolderLocations)
                {
                    RecurseFiles(pair.Value, Path.Combine(pair.Value, pair.Key.TrimStart(Path.DirectorySeparatorChar)), files);
                }
            }
            else if (Directory.Exists(folderPath) && FolderLocations.Values.Any(root => IsInsideFolder(root, folderPath)))
            {
                // An empty rootFolder leaves Path as the full local path.
                RecurseFiles(string.Empty, folderPath, files);
                return files.ToArray();
            }

            return files.ToArray();
        }

        /// <summary>
        /// Lists only the immediate entries of folder, files and subdirectories alike; it does not
        /// descend into subfolders.
        /// </summary>
        private void RecurseFiles(string rootFolder, string folder, List<FileInfo> files)
        {
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFileSystemEntries(folder))
                {
                    FileInfo newFileInfo = new FileInfo();
                    var f = new System.IO.FileInfo(file);
                    newFileInfo.Name = f.Name;
                    // Strips the root prefix by length, so rootFolder must be a leading part of
                    // FullName.
                    newFileInfo.Path = f.FullName.Remove(0, rootFolder.Length);
                    newFileInfo.Date = f.LastWriteTime;
                    // Size is set only for files; directories keep the default.
                    if ((f.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory) 
                        { newFileInfo.Size = f.Length; }
                    newFileInfo.Attributes = f.Attributes;
                    files.Add(newFileInfo);
                }
            }
        }

        #region IDeviceClient Members

        public FileInfo[] GetFileList(string folderPath)
        {
            // Busy is visible in GetStatus while the listing runs.
            _state = DeviceState.Busy;
            FileInfo[] tempFileInfo = GetFilesInternal(folderPath);
            _state = DeviceState.Idle;
            return tempFileInfo;
        }

        public string GetFileVersion(string filePath)
        {

            Version version = null;
                 
            FileVersionInfo myFileVersionInfo;
            if (File.Exists(filePath))
            { 
            myFileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
            Version.TryParse(myFileVersionInfo.FileVersion, out version);
            }
            if (version != null)
            {
                
                return version.ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// This method reads the device configuration xml data.
        /// </summary>
        /// <returns>DeviceConfig object containing all the device configuration values.</returns>
        public DeviceConfig GetDeviceConfig()
        {
           // On any failure, including an unset ConfigPath or a missing Config.xml, a message is
           // shown and null is returned.
           DeviceConfig deviceConfig = null;
            
            FileStream fs = null;
            try
            {
                string configFile = Path.Combine(ConfigPath, "Config.xml");
                fs = new FileStream(configFile, FileMode.Open);
                XmlSerializer xs = new XmlSerializer(typeof(DeviceConfig));
                fs.Seek(0, SeekOrigin.Begin);
                deviceConfig = (DeviceConfig)xs.Deserialize(fs);
                
            }
            catch (Exception ex)
            {
                string message = string.Format(Resources.CeDeviceConfigReadError, ex.Message);
                MessageBox.Show(message);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
            return deviceConfig;
        }

        /// <summary>
        /// This method writes the device configuration xml data.
        /// </summary>
        /// <param name="deviceConfig">DeviceConfig object containing the configuration values
        /// that needs to be written.</param>
        public void SaveDeviceConfig(DeviceConfig deviceConfig)
        {
             // FileMode.Create replaces an existing Config.xml; only IOException is reported, and
             // other errors propagate after the stream is closed.
             if(!Directory.Exists(ConfigPath))
                Directory.CreateDirectory(ConfigPath);
                 FileStream fs = new FileStream(Path.Combine(ConfigPath, "Config.xml"), FileMode.Create, FileAccess.Write);
            XmlSerializer xs = new XmlSerializer(typeof(DeviceConfig));
            try
            {
                xs.Serialize(fs, deviceConfig);
            }
            catch (IOException ex)
            {
                string message = string.Format(Resources.CeDeviceConfigWriteError, ex.Message);
                MessageBox.Show(message);
            }
            finally
            {
                fs.Close();
            }
        }

        public DateTime GetFileModifyDate(string filePath)
        {
            // An unmapped path yields null, File.Exists(null) is false, and DateTime.MinValue is
            // returned.
            filePath = GetFullPath(filePath);
            if (File.Exists(filePath))
                return File.GetLastWriteTime(filePath);
            return DateTime.MinValue;
        }

        public bool SetFileModifyDate(string filePath, DateTime date)
        {
            // Returns false when the path is unmapped or the file does not exist.
            filePath = GetFullPath(filePath);
            if (File.Exists(filePath))
            {
                File.SetLastWriteTime(filePath, date);
                return true;
            }
            return false;
        }

        public void OpenFile(string filePath, bool create)
        {
            // pre-check *if* the folderPath is fully qualified, does exist and lies in a mapped folder
            string fullPath = GetFullPath(filePath);
            // Fallback for a fully qualified path to an existing file inside a mapped root.
            if (string.IsNullOrWhiteSpace(fullPath) && File.Exists(filePath) && FolderLocations.Values.Any(root => IsInsideFolder(root, filePath)))
            {
                //pass the file path as its fully qualified already.
                fullPath = filePath;
            }

            if (create)
            {
                // CreateDirectory does nothing when the folder already exists.
                var directory = Path.GetDirectoryName(fullPath);
                if (!File.Exists(directory))
                    Directory.CreateDirectory(directory);
                
            }

            // Create truncates or makes the file with read-write access; otherwise the file is
            // opened read-only, so WriteFile needs create true.
            FileMode mode = create ? FileMode.Create : FileMode.Open;
            FileAccess access = create ? FileAccess.ReadWrite : FileAccess.Read;
            // Only one file is open at a time; any earlier stream is closed first.
            CloseFile();
            _currentStream = new FileStream(fullPath, mode, access);
        }

        /// <summary>
        /// The single stream shared by OpenFile, ReadFile, WriteFile and CloseFile.
        /// </summary>
        FileStream _currentStream;

        /// <summary>
        /// Deletes the file on the device
        /// </summary>
        public void DeleteFile(string filePath)
        {
            // Returns nothing; a file that is unmapped, missing or in use is silently left alone.
            filePath = GetFullPath(filePath);
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException)
                {
                    //File is in use
                }
                catch (AccessViolationException)
                {
                    //File or directory is in use
                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly; it does nothing when no stream is open.
        /// </summary>
        public void CloseFile()
        {
            if (_currentStream != null)
            {
                _currentStream.Close();
                _currentStream = null;
            }
        }

        /// <summary>
        /// Throws ArgumentException when no file is open.
        /// </summary>
        public void ReadFile(out byte[] buffer, int count)
        {
            if (_currentStream == null)
                throw new ArgumentException("Invalid stream handle");

            byte[] localBuffer = new byte[count];
            int bytesRead = _currentStream.Read(localBuffer, 0, count);
            // A short read is trimmed: count 4096 with 1000 bytes left returns 1000 bytes, and at
            // end of file an empty array is returned.
            if(bytesRead != count)
            {
                //trimming (last) section of the buffer when read for end of file
                buffer = new byte[bytesRead];
                Array.Copy(localBuffer, buffer, bytesRead);
                return;
            }

            buffer = localBuffer;
        }

        /// <summary>
        /// Writes the first count bytes of buffer at the stream's current position.
        /// </summary>
        public void WriteFile(byte[] buffer, int count)
        {
            if(_currentStream == null)
                throw new ArgumentException("Invalid stream handle");

            _currentStream.Write(buffer, 0, count);
        }

        #endregion

        #region IDevicePeer Members

        /// <summary>
        /// Only host announcements matter: an Idle host is ignored, and a Stopped host is removed
        /// and HostsChanged is raised even if it was not known. Other states have no effect.
        /// </summary>
        private void HandleDiscovery(DeviceStatus status)
        {
            if (status.DeviceType == PeerDeviceType.Host 
                && status.State == DeviceState.Idle)
            {
                return;
            }
            if (status.DeviceType == PeerDeviceType.Host
                && status.State == DeviceState.Stopped)
            {
                _hosts.Remove(status.InstanceId);
                if (HostsChanged != null) 
                    HostsChanged.Invoke(this, new HostsChangedArgs(status, HostChangeType.hostRemoved));
            }   

        }

        /// <summary>
        /// Resolves the name through DNS and builds an Idle host status with a fresh random
        /// InstanceId. HostsChanged is raised even on failure, then with an empty array.
        /// </summary>
        public void ResolveDevice(string deviceName)
        {
            var statuses = new List<DeviceStatus>();

            try
            {
                IPHostEntry resolvedHost = Dns.GetHostEntry(deviceName);
                    DeviceStatus newStatus = new DeviceStatus();
                    newStatus.InstanceId = Guid.NewGuid();
                    newStatus.PeerName = deviceName;
                    newStatus.DeviceType = PeerDeviceType.Host;
                    // Uses the resolved name's first IPv4 address and the local _port.
                    newStatus.HostAddress = "net.tcp://" + getIPAddress(resolvedHost.HostName) + ":" + _port + "/MyService";
                    newStatus.State = DeviceState.Idle;
                    
                    newStatus.HostApplicationName = SearchPath.GetProductName() ;
                    statuses.Add(newStatus);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                string errorMessage = string.Format(Resources.IPCheck, deviceName);
                MessageBox.Show(errorMessage, Resources.ErrorCaption);
            }

            if (HostsChanged != null)
                HostsChanged.Invoke(this, new HostsChangedArgs(deviceName, statuses.ToArray(), HostChangeType.hostResolved));
        }

        public void DeviceDiscovery(DeviceStatus status)
        {
            // Statuses without a PeerName are ignored.
            if(status.PeerName == null)
            {
                return;
            }
            HandleDiscovery(status);
        }

        public void DiscoveryRequest(DeviceStatus peerStatus)
        {
          
        }

        public void ConnectionRequest(DeviceStatus status, Guid deviceId, bool connect)
        {
            // Answers only connect requests addressed to this instance, and always accepts them;
            // disconnect requests are ignored.
            if (deviceId == Id && connect)
            {
                _peerChannel.ConnectionResponse(GetStatus(), status.InstanceId, true);
            }
        }

        public void ConnectionResponse(DeviceStatus status, Guid deviceId, bool requestAccepted)
        {
            if (deviceId == Id)
            {
                // Without a Connected subscriber an accepted response does nothing.
                if (requestAccepted && Connected != null)
                {
                    if (_deviceHost == null)
                    {
                        NetTcpBinding binding = new NetTcpBinding();
                        // Streamed transfer with maximum size and timeouts so large files are not
                        // cut off by message limits or time limits.
                        binding.TransferMode = TransferMode.Streamed;
                        binding.MaxReceivedMessageSize = Int32.MaxValue;
                        binding.CloseTimeout = TimeSpan.MaxValue;
                        binding.Security.Mode = SecurityMode.None;
                        binding.SendTimeout = TimeSpan.MaxValue;
                        binding.ReceiveTimeout = TimeSpan.MaxValue;
                        binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;


                        try
                        {
                            _deviceHost = new ServiceHost(this);
                            _deviceHost.AddServiceEndpoint(typeof(IDeviceClient), binding, new Uri(HostAddress));
                            _deviceHost.Open();
                        }
                        catch(CommunicationException ex)
                        {
                            // Left null so the next accepted response tries again; Connected is
                            // still raised with true.
                            _deviceHost = null;
                            MessageBox.Show(ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    Connected.Invoke(this, new ConnectionEventArgs(true));
                    // Dictionary.Add throws if this InstanceId is already recorded.
                    _hosts.Add(status.InstanceId, status);
                    return;
                }
            }
            // Any rejection, whatever the addressed id, disconnects and raises Connected with
            // false.
            if(!requestAccepted)
            {
                Disconnect();
                Connected.Invoke(this, new ConnectionEventArgs(false));
            }
        }

        #endregion

    }

}
