using System;
using System.ServiceModel;

namespace Trimble.Vce.DeviceIo
{
    /// <summary>
    /// The device's file service, which a connected host calls to reach the shared data folders.
    /// </summary>
    [ServiceContract]
    public interface IDeviceClient
    {
        [OperationContract]
        FileInfo[] GetFileList(string folderPath);

        [OperationContract]
        string GetFileVersion(string filePath);

        [OperationContract]
        DeviceConfig GetDeviceConfig();

        [OperationContract]
        void SaveDeviceConfig(DeviceConfig deviceConfig);

        [OperationContract]
        DateTime GetFileModifyDate(string filePath);

        [OperationContract]
        bool SetFileModifyDate(string filePath, DateTime date);

        /// <summary>
        /// Opens the file that the following ReadFile, WriteFile and CloseFile calls work on.
        /// </summary>
        [OperationContract]
        void OpenFile(string filePath, bool create);

        [OperationContract]
        void DeleteFile(string filePath);

        [OperationContract]
        void CloseFile();

        /// <summary>
        /// Reads up to count bytes of the open file; a shorter buffer means its end was reached.
        /// </summary>
        [OperationContract]
        void ReadFile(out byte[] buffer, int count);

        [OperationContract]
        void WriteFile(byte[] buffer, int count);
    }
}
