using System;
using System.Runtime.Serialization;

namespace Trimble.Vce.DeviceIo.PeerWcfComm
{
    /// <summary>
    /// State of a device or host as its peers see it.
    /// </summary>
    public enum DeviceState
    {
        Stopped,
        Idle,
        Busy
    }

    /// <summary>
    /// Whether a peer is a field device or an office host.
    /// </summary>
    public enum PeerDeviceType
    {
        Peer,
        Host
    }

    /// <summary>
    /// What a device or host tells its peers about itself.
    /// </summary>
    [DataContract]
    public class DeviceStatus
    {
        #region Public Properties
        [DataMember]
        public Guid InstanceId { get; set; }

        [DataMember]
        public DeviceState State { get; set; }

        /// <summary>
        /// Address of the sender's file service.
        /// </summary>
        [DataMember]
        public string HostAddress { get; set; }

        [DataMember]
        public PeerDeviceType DeviceType { get; set; }

        [DataMember]
        public string HostApplicationName { get; set; }

        /// <summary>
        /// Host name under which the sender's peer messages are reached.
        /// </summary>
        [DataMember]
        public string PeerName { get; set; }
        #endregion
    }
}
