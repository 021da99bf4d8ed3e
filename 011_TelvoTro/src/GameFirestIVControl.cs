/*
 * Locates an installed game tool, watches the INI file beside its executable and reports its mode
 * as text through a callback. IsInstalled tries a fixed path, then a folder read from the 32-bit
 * registry view, and on success sets the static folder and INI paths the other members use. The
 * watcher either reports writes through ShowCurrMode or waits for the INI to be created and
 * re-registers one second later. Unlike GameFirestControl, the constructor does not report the
 * mode at once.
 */
using System;
using System.IO;
using System.Windows.Threading;
using TelvoTro;
using Microsoft.Win32;
using System.Diagnostics;
using BriveriaWin32API;
using System.Text;

namespace TelvoTro
{
    public class GameFirestIVControl
    {
        public static string GameFirstPath = null;
        /// <summary>
        /// Static re-entry flag shared by all instances; events that arrive while a handler runs
        /// are dropped.
        /// </summary>
        private static bool bUpdate = true;
        private GameFirstIVChangeHandler g_GameFirstChangeEvent;
        private DispatcherTimer _UpdateValueTimer;
        private FileSystemWatcher watcher;
        private static string spDataFieldPath;
        private static string appDataPath;

        public static bool IsInstalled()
        {
            bool bResult = false;
            GameFirstPath = @"C:\Program Files (x86)\BRIVERIA\GameFirst IV\GameFirst IV.exe";
            if (File.Exists(GameFirstPath))
            {
                bResult = true;
            }
            else
            {
                // Fallback: the registry Path value is joined directly with the executable name,
                // so it must end with a separator.
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\BRIVERIA\GameFirst IV");
                if (rKey != null)
                {
                    object strPath = rKey.GetValue("Path", null);
                    if (strPath != null)
                    {
                        GameFirstPath = strPath.ToString() + @"GameFirst IV.exe";
                    }
                    rKey.Close();
                    rKey = null;
                }
                if (File.Exists(GameFirstPath))
                {
                    bResult = true;
                }
                else
                {
                    // A failed lookup leaves the path null, while the static data paths keep
                    // whatever an earlier successful call set.
                    GameFirstPath = null;
                }
            }

            if (bResult == true)
            {
                // The INI file is expected in the executable's own folder.
                appDataPath = System.IO.Directory.GetParent(GameFirstPath).FullName;
                spDataFieldPath = appDataPath + @"\GameFirsIV.ini";
            }

            return bResult;
        }

        public static bool IsSupportSync()
        {
            // True only after IsInstalled has set the INI path and that file exists.
            return (!string.IsNullOrEmpty(spDataFieldPath)) && (File.Exists(spDataFieldPath));
        }

        public GameFirestIVControl(GameFirstIVChangeHandler GameFirstChangeEvent)
        {
            g_GameFirstChangeEvent = GameFirstChangeEvent;
            RegisterFileSystemWatcher();
        }

        private void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as System.Windows.Threading.DispatcherTimer;
            timer.Stop();

            RegisterFileSystemWatcher();
            ShowCurrMode();
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public bool RegisterFileSystemWatcher()
        {
            watcher = new System.IO.FileSystemWatcher();
            watcher.Path = appDataPath;

            // Branches on the executable, not the INI: if the executable exists, LastWrite events
            // on the INI trigger reports; if not, the watcher waits for the INI to be created.
            if (File.Exists(GameFirstPath))
            {
                watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
                watcher.Filter = "GameFirsIV.ini";
                watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
            }
            else
            {
                _UpdateValueTimer = new DispatcherTimer();
                _UpdateValueTimer.Interval = new TimeSpan(0, 0, 1);
                _UpdateValueTimer.Tick += new EventHandler(_UpdateValueTimer_Tick);
                watcher.Created += new System.IO.FileSystemEventHandler(OnCreated);
                watcher.NotifyFilter = NotifyFilters.FileName;
            }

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

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (bUpdate)
            {
                bUpdate = false;
                try
                {
                    ShowCurrMode();
                }
                catch (System.Exception)
                {
                }
                bUpdate = true;
            }
        }

        private void OnCreated(object source, FileSystemEventArgs e)
        {
            if (bUpdate)
            {
                bUpdate = false;
                try
                {
                    // Other created files are ignored; creation of the INI hands over to the
                    // timer, which re-registers the watcher a second later.
                    if (e.Name == "GameFirsIV.ini")
                    {
                        UnRegisterFileSystemWatcher();
                        _UpdateValueTimer.Stop();
                        _UpdateValueTimer.Start();
                    }
                }
                catch (System.Exception)
                {
                }
                bUpdate = true;
            }
        }

        /// <summary>
        /// Example: with the INI present but no process named "GameFirst IV" running, returns
        /// "Off"; with Status=0, returns "Off"; otherwise returns the Mode text, with "AUTO"
        /// changed to "Auto" and "Unknow" when the key is absent. Returns null when the INI is
        /// missing.
        /// </summary>
        public static string GetGameFirstIVMode()
        {
            if (File.Exists(spDataFieldPath))
            {
                Process[] processes = Process.GetProcessesByName("GameFirst IV", System.Environment.MachineName);
                if ((processes == null) || (processes.Length == 0))
                {
                    return "Off";
                }
                StringBuilder lpReturnString = new StringBuilder(20);
                Kernel32.GetPrivateProfileString("Application", "Status", "0", lpReturnString, 20, spDataFieldPath);
                if (lpReturnString.ToString() == "0")
                {
                    return "Off";
                }
                Kernel32.GetPrivateProfileString("Application", "Mode", "Unknow", lpReturnString, 20, spDataFieldPath);
                string strMode = lpReturnString.ToString();
                if (strMode == "AUTO")
                {
                    strMode = "Auto";
                }
                return strMode;
            }
            return null;
        }

        public void ShowCurrMode()
        {
            if (g_GameFirstChangeEvent != null)
            {
                g_GameFirstChangeEvent(AppList.GameFirst4, GetGameFirstIVMode());
            }
        }
    }
}
