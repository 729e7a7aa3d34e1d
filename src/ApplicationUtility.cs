using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Trimble.Vce.DeviceIo;

namespace DevicePeerApplication
{
    /// <summary>
    /// Asks the user for the device's name and the application data folders that hosts may reach.
    /// </summary>
    internal static class ApplicationUtility
    {
        #region Fields

        /// <summary>
        /// The folders of the last accepted dialog. The key is a folder's name as the host sees it,
        /// the value the local folder that holds it, ending in a separator.
        /// </summary>
        internal static Dictionary<string, string> folderLocations = new Dictionary<string, string>();

        #endregion

        #region Methods

        /// <summary>
        /// First run: proposes the application folder from the registry, when there is one.
        /// </summary>
        /// <returns>The new configuration, or null when the user cancels.</returns>
        internal static DeviceConfig FindApplications(Device device)
        {
            string applicationFolder = device.GetRegKeyValue();
            return ShowDialog(string.Empty, string.IsNullOrEmpty(applicationFolder) ? new string[0] : new[] { applicationFolder });
        }

        /// <summary>
        /// Settings: starts from the given configuration and the device's shared folders.
        /// </summary>
        /// <returns>The new configuration, or null when the user cancels.</returns>
        internal static DeviceConfig FindApplications(Device device, DeviceConfig deviceConfig)
        {
            return ShowDialog(deviceConfig == null ? string.Empty : deviceConfig.DeviceName,
                device.FolderLocations.Select(pair => Path.Combine(pair.Value, pair.Key)));
        }

        private static DeviceConfig ShowDialog(string deviceName, IEnumerable<string> folders)
        {
            using (Form dialog = new Form())
            {
                TextBox nameBox = new TextBox { Name = "deviceNameBox", Text = deviceName, Location = new Point(110, 12), Width = 238 };
                TextBox foldersBox = new TextBox
                {
                    Name = "foldersBox",
                    Multiline = true,
                    AcceptsReturn = true,
                    ScrollBars = ScrollBars.Vertical,
                    Location = new Point(12, 65),
                    Size = new Size(336, 90),
                    Text = string.Join(Environment.NewLine, folders)
                };
                Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 165) };
                Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 165) };
                dialog.Controls.AddRange(new Control[]
                {
                    new Label { Text = "Device name:", Location = new Point(12, 15), AutoSize = true },
                    nameBox,
                    new Label { Text = "Shared data folders, one a line:", Location = new Point(12, 45), AutoSize = true },
                    foldersBox,
                    okButton,
                    cancelButton
                });
                dialog.Text = "Applications";
                dialog.ClientSize = new Size(360, 200);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.AcceptButton = okButton;
                dialog.CancelButton = cancelButton;

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                // "C:\Data\App" is shared as "App", held by "C:\Data\".
                var locations = new Dictionary<string, string>();
                foreach (string line in foldersBox.Lines)
                {
                    string folder = line.Trim().TrimEnd(Path.DirectorySeparatorChar);
                    if (folder.Length > 0)
                    {
                        locations[Path.GetFileName(folder)] = Path.GetDirectoryName(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    }
                }
                folderLocations = locations;
                return new DeviceConfig { DeviceName = nameBox.Text.Trim() };
            }
        }

        #endregion
    }
}
