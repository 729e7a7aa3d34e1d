using System;
using System.IO;
using DevicePeerApplication;

namespace Trimble.DiskIO
{
    /// <summary>
    /// Where the program keeps its files.
    /// </summary>
    public static class SearchPath
    {
        #region Properties

        /// <summary>
        /// The program's folder in the user's application data, created when missing. It holds
        /// Config.xml and the options.
        /// </summary>
        public static string UserAppDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetProductName());
                Directory.CreateDirectory(path);
                return path;
            }
        }

        #endregion

        #region Methods

        public static string GetProductName()
        {
            return Program.Name;
        }

        #endregion
    }
}
