using Trimble.Vce.DeviceIo.PeerWcfComm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevicePeerApplication
{
  /// <summary>
  /// List of host device statuses for a peer.
  /// </summary>
  class HostInfo : List<DeviceStatus>
  {
    #region Private Member Variables
    private string _lastKnownPeerName = string.Empty;
    #endregion

    #region Constructors
    public HostInfo()
      : base()
    {
    }

    public HostInfo(string hostPeerName)
      : this()
    {
      _lastKnownPeerName = hostPeerName;
    }

    /// <summary>
    /// This overload leaves the stored peer name empty, so an empty array gives an empty PeerName.
    /// </summary>
    public HostInfo(DeviceStatus[] hosts)
    {
      AddRange(hosts);
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Return the first host device peer to determine the peer name. 
    /// If the list is empty, then it 
    /// will return the last known peer name
    /// </summary>
    public string PeerName
    {
      get
      {
        if (Count > 0)
          return this[0].PeerName;
        else
          return _lastKnownPeerName;
      }
    }

    public DeviceStatus FindId(Guid instanceId)
    {
      // Returns null when no entry has the id.
      return Find(stat => stat.InstanceId == instanceId);
    }
    #endregion

    #region Collections Method
    /// <summary>
    /// Hides List.Remove, so the peer name is kept only when called through a HostInfo reference; a
    /// call through a List&lt;DeviceStatus&gt; reference skips it.
    /// </summary>
    public void Remove(DeviceStatus host)
    {
      if (this.Contains(host))
      {
        base.Remove(host);
        // Removing the last entry saves its peer name so PeerName still answers once the list is
        // empty.
        if (this.Count == 0)
          _lastKnownPeerName = host.PeerName;
      }
    }

    public override string ToString()
    {
      return PeerName;
    }
    #endregion
  }
}
