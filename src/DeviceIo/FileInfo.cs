using System;
using System.IO;
using System.Runtime.Serialization;

namespace Trimble.Vce.DeviceIo
{
    /// <summary>
    /// A file or folder in the device's shared folders, as the file service lists it.
    /// </summary>
    [DataContract]
    public class FileInfo
    {
        #region Public Properties
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Path as the host sees it, relative to the shared folder's parent.
        /// </summary>
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Length in bytes; 0 for a folder.
        /// </summary>
        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public FileAttributes Attributes { get; set; }
        #endregion
    }
}
