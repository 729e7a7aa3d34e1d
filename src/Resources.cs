/*
 * User-facing texts as constants; those containing {0} are composite format strings that take one
 * argument, such as a host name or an error message.
 */
namespace DevicePeerApplication
{
    /// <summary>
    /// Texts that the program shows to the user.
    /// </summary>
    internal static class Resources
    {
        #region Fields

        internal const string MultipleInstances = "TabletSync is already running.";
        internal const string MultipleInstancesTitle = "TabletSync";
        internal const string ErrorCaption = "Error";
        internal const string CeDeviceConfigReadError = "The device configuration could not be read: {0}";
        internal const string CeDeviceConfigWriteError = "The device configuration could not be written: {0}";
        internal const string IPCheck = "The address of host {0} could not be found.";
        internal const string ConfigNotFound = "Configuration not found";
        internal const string NoHostsFound = "No hosts - add one";
        internal const string SelectHostPrompt = "Select a host";
        internal const string ConnectedStatus = "Connected to {0}";
        /// <summary>
        /// Worded as a yes/no question, so it fits a message box with Yes and No buttons rather
        /// than a plain notice.
        /// </summary>
        internal const string HostNotFound = "Host {0} was not found. Keep it in the list?";
        internal const string HostNotFoundCaption = "Host not found";
        internal const string LocateHostStatus = "Locating host...";

        #endregion
    }
}
