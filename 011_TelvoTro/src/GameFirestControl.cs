/*
 * Watches a game tool's settings file and reports its current mode through a callback. IsInstalled
 * must succeed first, because it sets the static folder and file paths that every other member
 * reads. When the file exists, each write triggers a fresh read. When it doesn't, the watcher
 * waits for the file to be created; a one-second timer then re-registers the watcher in change
 * mode and reports the mode.
 */
using System;
using System.IO;
using System.Windows.Threading;
using TelvoTro;
using Microsoft.Win32;
using BriveriaWin32API;
using System.Text;

namespace TelvoTro
{
    public class GameFirestControl
    {
        public static string GameFirstPath = null;
        /// <summary>
        /// Static re-entry flag shared by every instance; an event that arrives while another
        /// handler is running is dropped, not queued.
        /// </summary>
        private static bool bUpdate = true;
        private GameFirstMessageChangeHandler g_DisplayMessageChangeEvent;
        private DispatcherTimer _UpdateValueTimer;
        private FileSystemWatcher watcher;
        private static string appDataPath;
        private static string spDataFilePath;


        public static bool IsInstalled()
        {
            // Only this fixed path is checked; if the file isn't there, the field is reset to
            // empty.
            GameFirstPath = @"C:\Program Files (x86)\BRIVERIA\ROG Game First III\gameFirst3.exe"; ;

            if (File.Exists(GameFirstPath))
            {
                appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BRIVERIA\ROG GameFirst III";
                spDataFilePath = appDataPath + @"\gameFirst3.inf";

                return true;
            }

            GameFirstPath = string.Empty;
            return false;
        }

        public GameFirestControl(GameFirstMessageChangeHandler DisplayMessageChangeEvent)
        {
            g_DisplayMessageChangeEvent = DisplayMessageChangeEvent;

            // The callback fires once during construction with the current mode.
            RegisterFileSystemWatcher();

            ShowCurrMode();
        }

        private void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as System.Windows.Threading.DispatcherTimer;
            // Stopped so the tick runs once per file creation.
            timer.Stop();

            RegisterFileSystemWatcher();
            ShowCurrMode();
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public bool RegisterFileSystemWatcher()
        {
            watcher = new System.IO.FileSystemWatcher();
            // Creates the data folder if it is missing, since a watcher's Path must be an existing
            // directory.
            Directory.CreateDirectory(appDataPath);
            watcher.Path = appDataPath;

            // The mode depends on whether the file already exists: LastWrite changes on the named
            // file, or file-name events in the folder to catch its creation.
            if (File.Exists(spDataFilePath))
            {
                watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
                watcher.Filter = "gameFirst3.inf";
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
                    // Any file created in the folder raises this, but only the settings file
                    // switches modes; the watcher is disposed and the timer started so that
                    // re-registration happens a second later.
                    if (e.Name == "gameFirst3.inf")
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

        public static EGamingFirstIIIMode GetGameFirstIIIMode()
        {
            // Optimization is the result when the file is missing or the mode text doesn't parse.
            // Example: DisableFunction=1 gives Off at once; otherwise Mode=2 is cast to enum value
            // 2, and any integer is cast as it is.
            EGamingFirstIIIMode streamMode = EGamingFirstIIIMode.Optimization;
            if (File.Exists(spDataFilePath))
            {
                // The same 20-character buffer serves both reads.
                StringBuilder lpReturnString = new StringBuilder(20);
                Kernel32.GetPrivateProfileString("Setting", "DisableFunction", "0", lpReturnString, 20, spDataFilePath);
                if (lpReturnString.ToString() == "1")
                {
                    return streamMode = EGamingFirstIIIMode.Off;
                }
                Kernel32.GetPrivateProfileString("Application", "Mode", "0", lpReturnString, 20, spDataFilePath);
                int nDValue = 0;
                if (int.TryParse(lpReturnString.ToString(), out nDValue))
                {
                    streamMode = (EGamingFirstIIIMode)nDValue;
                }
            }

            return streamMode;
        }

        public void ShowCurrMode()
        {
            EGamingFirstIIIMode currmode = GetGameFirstIIIMode();
            if (g_DisplayMessageChangeEvent != null)
            {
                g_DisplayMessageChangeEvent(AppList.GameFirst3, currmode);
            }
        }
    }
}
