/*
 * Entry point that permits a single running instance, loads options, runs DeviceForm on an STA UI
 * thread and saves options once the form closes. When another instance is running, the "autostart"
 * argument makes this one exit silently instead of showing a message.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using Trimble.DiskIO;


[assembly: System.Reflection.AssemblyVersion("24.0.5940.31313")]
namespace DevicePeerApplication
{
    class Program
    {
        #region Fields

        public const string Name = "TabletSync";

        #endregion
        
        #region Methods

        /// <summary>
        /// Main entry pointer for TabletSync application <see cref="Main"/>
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        private static void Main(string[] args)
        {
            // The count includes this process, so more than one means another instance with the
            // same name is running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                if (args.Length > 0 && args[0] == "autostart")
                {
                    return;
                }

                MessageBox.Show(Resources.MultipleInstances, Resources.MultipleInstancesTitle);
                return;
            }
             // Name the UI thread
            Thread.CurrentThread.Name = "TabletSync UI thread";

            // Checked again after naming the thread; this time any other instance makes it exit
            // silently.
            string currentProcessName = Process.GetCurrentProcess().ProcessName;
            Process[] p = Process.GetProcessesByName(currentProcessName);

            if (p.Length > 1)
                return;

            // Load the options
            OptionsManager.LoadOptions();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DeviceForm());
            // Run blocks until the form closes, so the hosts stored in OnClosed are included in
            // this save.
            OptionsManager.SaveOptions();
        }
        #endregion

       
    }
}
