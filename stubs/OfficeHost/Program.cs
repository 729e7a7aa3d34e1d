// Stand-in for the office host program that a field device connects to. It is not that program:
// it only answers the device's peer messages and calls the device's file service from the
// console, so that the device's Connect, Disconnect and host messages can be run here.
using System;
using System.ServiceModel;
using System.Text;
using Trimble.Vce.DeviceIo;
using Trimble.Vce.DeviceIo.PeerWcfComm;

namespace OfficeHost
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class Program : IDevicePeer
    {
        #region Fields

        private readonly string _hostName;
        private readonly string _port;
        private readonly bool _refuse;
        private readonly Guid _id = Guid.NewGuid();
        private string _devicePeerName;
        private string _deviceAddress;

        #endregion

        #region Ctors

        private Program(string hostName, string port, bool refuse)
        {
            _hostName = hostName;
            _port = port;
            _refuse = refuse;
        }

        #endregion

        #region Methods

        /// <summary>
        /// OfficeHost.exe &lt;host name&gt; &lt;port&gt; [refuse]; then one command a line on
        /// standard input: list FOLDER, read PATH, write PATH TEXT (a path without spaces),
        /// delete PATH, stop or quit.
        /// </summary>
        private static void Main(string[] args)
        {
            var program = new Program(args[0], args[1], args.Length > 2 && args[2] == "refuse");
            var host = new ServiceHost(program);
            host.AddServiceEndpoint(typeof(IDevicePeer), new NetTcpBinding(SecurityMode.None), program.PeerAddress(args[0]));
            host.Open();
            Console.WriteLine("listening at " + program.PeerAddress(args[0]));

            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                try
                {
                    program.Run(line.Split(new[] { ' ' }, 2));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            host.Abort();
        }

        private void Run(string[] command)
        {
            switch (command[0])
            {
                case "list":
                    foreach (FileInfo file in Call(client => client.GetFileList(command[1])))
                        Console.WriteLine("{0}\t{1}\t{2}", file.Path, file.Size, file.Date);
                    break;
                case "read":
                    Call(client => { client.OpenFile(command[1], false); return 0; });
                    var text = new StringBuilder();
                    byte[] buffer;
                    do
                    {
                        buffer = Call(client => { byte[] read; client.ReadFile(out read, 4096); return read; });
                        text.Append(Encoding.UTF8.GetString(buffer));
                    }
                    while (buffer.Length == 4096);
                    Call(client => { client.CloseFile(); return 0; });
                    Console.WriteLine(text);
                    break;
                case "write":
                    // The path is the first word, the text the rest.
                    string[] pathAndText = command[1].Split(new[] { ' ' }, 2);
                    byte[] bytes = Encoding.UTF8.GetBytes(pathAndText[1]);
                    Call(client => { client.OpenFile(pathAndText[0], true); return 0; });
                    Call(client => { client.WriteFile(bytes, bytes.Length); return 0; });
                    Call(client => { client.CloseFile(); return 0; });
                    Console.WriteLine("written");
                    break;
                case "delete":
                    Call(client => { client.DeleteFile(command[1]); return 0; });
                    Console.WriteLine("deleted");
                    break;
                case "stop":
                    Send(peer => peer.DeviceDiscovery(Status(DeviceState.Stopped)));
                    Console.WriteLine("stop sent to " + _devicePeerName);
                    break;
                default:
                    Console.WriteLine("unknown command " + command[0]);
                    break;
            }
        }

        private string PeerAddress(string peerName)
        {
            return "net.tcp://" + peerName + ":" + _port + "/MyTCPConnection";
        }

        private DeviceStatus Status(DeviceState state)
        {
            return new DeviceStatus
            {
                InstanceId = _id,
                State = state,
                DeviceType = PeerDeviceType.Host,
                HostApplicationName = "OfficeHost",
                PeerName = _hostName
            };
        }

        /// <summary>
        /// Makes one call on the device's file service. A streamed channel carries one request
        /// under Mono, so each call gets a fresh one.
        /// </summary>
        private T Call<T>(Func<IDeviceClient, T> call)
        {
            var binding = new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = int.MaxValue };
            IDeviceClient client = new ChannelFactory<IDeviceClient>(binding, _deviceAddress).CreateChannel();
            try
            {
                return call(client);
            }
            finally
            {
                ((IClientChannel)client).Abort();
            }
        }

        /// <summary>
        /// Sends one message to the device's peer listener.
        /// </summary>
        private void Send(Action<IDevicePeer> send)
        {
            IDevicePeer peer = new ChannelFactory<IDevicePeer>(new NetTcpBinding(SecurityMode.None), PeerAddress(_devicePeerName)).CreateChannel();
            send(peer);
            ((IClientChannel)peer).Close();
        }

        #endregion

        #region IDevicePeer Members

        public void DeviceDiscovery(DeviceStatus status)
        {
            Console.WriteLine("discovery: {0} {1} {2}", status.PeerName, status.DeviceType, status.State);
        }

        public void ConnectionRequest(DeviceStatus status, Guid deviceId, bool connect)
        {
            if (!connect)
            {
                Console.WriteLine("{0} left", status.PeerName);
                return;
            }
            Console.WriteLine("connection request from {0} ({1}), file service at {2}", status.PeerName, status.HostApplicationName, status.HostAddress);
            _devicePeerName = status.PeerName;
            _deviceAddress = status.HostAddress;
            Send(peer => peer.ConnectionResponse(Status(DeviceState.Idle), status.InstanceId, !_refuse));
            Console.WriteLine(_refuse ? "refused" : "accepted");
        }

        public void ConnectionResponse(DeviceStatus status, Guid deviceId, bool requestAccepted)
        {
            Console.WriteLine("connection response from {0}: {1}", status.PeerName, requestAccepted);
        }

        #endregion
    }
}
