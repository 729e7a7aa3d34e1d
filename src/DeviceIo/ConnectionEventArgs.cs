using System;

namespace Trimble.Vce.DeviceIo
{
    /// <summary>
    /// Tells whether a host accepted the device's connection.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        #region Constructors
        public ConnectionEventArgs(bool connected)
        {
            Connected = connected;
        }
        #endregion

        #region Public Properties
        public bool Connected { get; private set; }
        #endregion
    }
}
