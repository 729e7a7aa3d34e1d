using System.Runtime.Serialization;

namespace Trimble.Vce.DeviceIo
{
    /// <summary>
    /// The device's configuration, kept in Config.xml and read by the host.
    /// </summary>
    [DataContract]
    public class DeviceConfig
    {
        #region Public Properties
        [DataMember]
        public string DeviceName { get; set; }
        #endregion
    }
}
