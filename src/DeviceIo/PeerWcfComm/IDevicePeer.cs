using System;
using System.ServiceModel;

namespace Trimble.Vce.DeviceIo.PeerWcfComm
{
    /// <summary>
    /// Messages that devices and hosts send each other. They are fire-and-forget: a host answers
    /// a request by calling back into the device.
    /// </summary>
    [ServiceContract]
    public interface IDevicePeer
    {
        /// <summary>
        /// Tells the peer the sender's current status, such as its state after a change.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void DeviceDiscovery(DeviceStatus status);

        /// <summary>
        /// Asks the peer with the given id to connect, or tells it that the sender leaves.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ConnectionRequest(DeviceStatus status, Guid deviceId, bool connect);

        /// <summary>
        /// Answers the connection request of the device with the given id.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ConnectionResponse(DeviceStatus status, Guid deviceId, bool requestAccepted);
    }
}
