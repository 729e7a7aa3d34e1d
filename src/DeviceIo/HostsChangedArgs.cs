using System;
using Trimble.Vce.DeviceIo.PeerWcfComm;

namespace Trimble.Vce.DeviceIo
{
    /// <summary>
    /// What happened to the hosts of a peer name.
    /// </summary>
    public enum HostChangeType
    {
        hostAdded,
        hostRemoved,
        hostResolved
    }

    /// <summary>
    /// The hosts of one peer name after a change; empty when a name was not resolved.
    /// </summary>
    public class HostsChangedArgs : EventArgs
    {
        #region Constructors
        public HostsChangedArgs(DeviceStatus host, HostChangeType changeType)
            : this(host.PeerName, new[] { host }, changeType)
        {
        }

        public HostsChangedArgs(string peerName, DeviceStatus[] hosts, HostChangeType changeType)
        {
            PeerName = peerName;
            Hosts = hosts;
            ChangeType = changeType;
        }
        #endregion

        #region Public Properties
        public DeviceStatus[] Hosts { get; private set; }

        public string PeerName { get; private set; }

        public HostChangeType ChangeType { get; private set; }
        #endregion
    }
}
