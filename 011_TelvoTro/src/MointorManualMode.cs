/*
 * Raises a flag when a particular XML file in a fixed folder under common application data is
 * created or written. Callers read IsChangeModify and reset it through its setter; the watcher
 * only ever sets it to true.
 */
using System;
using System.Windows.Threading;
using System.IO;
using Microsoft.Win32;
using BriveriaWin32API;

namespace TelvoTro
{
    public class MointorManualMode
    {
        /// <summary>
        /// Static and shared by all instances, so an event arriving while another handler runs is
        /// dropped.
        /// </summary>
        private static bool bUpdate = true;
        private FileSystemWatcher watcher;
        private string appDataPath;
        private bool g_IsChangeModify;

        public MointorManualMode(string rogGCPath)
        {
            appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BRIVERIA\ValraRen\Data";

            RegisterFileSystemWatcher();
        }

        private void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as System.Windows.Threading.DispatcherTimer;
            timer.Stop();

            RegisterFileSystemWatcher();
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public bool RegisterFileSystemWatcher()
        {
            // The data folder must already exist; it isn't created here before Path is set.
            watcher = new System.IO.FileSystemWatcher();
            watcher.Path = appDataPath;

            // Both write and file-name changes are watched, and Created uses the same handler as
            // Changed, so recreating the file also sets the flag.
            watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.FileName;
            watcher.Filter = "ROGTurboGearManual.xml";
            watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
            watcher.Created += new System.IO.FileSystemEventHandler(OnChanged);

            // Begin watching.
            watcher.EnableRaisingEvents = true;
            return true;
        }

        public void UnRegisterFileSystemWatcher()
        {
            if (watcher != null)
            {
                watcher.Dispose();
                watcher = null;
            }
        }

        public bool IsChangeModify
        {
            get { return g_IsChangeModify; }
            set { g_IsChangeModify = value; }
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (bUpdate)
            {
                bUpdate = false;
                try
                {
                    g_IsChangeModify = true;
                }
                catch (System.Exception)
                {
                }
                bUpdate = true;
            }
        }

    }
}
