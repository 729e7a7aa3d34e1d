using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Trimble.DiskIO
{
    /// <summary>
    /// The program's options by name, kept in the user's application data folder across
    /// restarts. Values are strings or serializable objects such as lists and dictionaries.
    /// </summary>
    public static class OptionsManager
    {
        #region Fields

        private static Dictionary<string, object> _options = new Dictionary<string, object>();

        #endregion

        #region Properties

        private static string OptionsFile
        {
            get { return Path.Combine(SearchPath.UserAppDataPath, "Options.dat"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Replaces the options in memory with the saved ones; none when nothing is saved.
        /// </summary>
        public static void LoadOptions()
        {
            _options = new Dictionary<string, object>();
            if (File.Exists(OptionsFile))
            {
                using (FileStream fs = new FileStream(OptionsFile, FileMode.Open, FileAccess.Read))
                {
                    _options = (Dictionary<string, object>)new BinaryFormatter().Deserialize(fs);
                }
            }
        }

        public static void SaveOptions()
        {
            using (FileStream fs = new FileStream(OptionsFile, FileMode.Create, FileAccess.Write))
            {
                new BinaryFormatter().Serialize(fs, _options);
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            return (string)GetObject(key, defaultValue);
        }

        /// <summary>
        /// Returns the stored object itself, or the default when the key was never set.
        /// </summary>
        public static object GetObject(string key, object defaultValue)
        {
            object value;
            return _options.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetValue(string key, object value)
        {
            _options[key] = value;
        }

        #endregion
    }
}
