/*
 * Tracks an overclock setting kept in an INI file under the common application data folder, using
 * the "Set", "Auto" and "Path" keys of a "Main" section. Initialization creates the folder and a
 * default file, then reads the values. When a callback is given, a file watcher restarts a 500 ms
 * timer on each write, so a burst of change events leads to one callback call. GPUTweakIsOCStatus
 * answers from the file when Auto is 1 and from ROGRegSetting otherwise. Uninitialization, also
 * run by the finalizer, drops the watcher and timer.
 */
using BriveriaWin32API;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Threading;
using TelvoTro.ROGRegistry;

namespace TelvoTro
{
    public class ASUSGPUTweakClass
    {
        public static string DEFAULT_CONFIGFILE_PATH = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BRIVERIA\GPU Tweak II";
        public static string DEFAULT_CONFIGFILE_FILE = @"config.ini";
        private FileSystemWatcher watcher;
        private Action g_ModeNotifyEvent;
        private DispatcherTimer g_WaitingUpdated;

        /// <summary>
        /// Set true at the start of Initialization; when a callback is supplied it becomes the
        /// result of registering the watcher.
        /// </summary>
        public bool IsInitialization { get; internal set; }
        private string g_ConfigPath = string.Empty;
        private string g_GPUTweakPath = string.Empty;

        /// <summary>
        /// Parsed "Set" and "Auto" values; text that doesn't parse as an integer reads as 0.
        /// </summary>
        private int g_SetValue = 0;
        private int g_AutoValue = 0;

        public ASUSGPUTweakClass()
        {
        }

        ~ASUSGPUTweakClass()
        {
            Uninitialization();
        }

        /// <summary>
        /// GPU Tweak OC Status Check
        /// </summary>
        public bool GPUTweakIsOCStatus(bool IsNotifyChange)
        {
            // When the caller reports a change, the file is re-read and the new Set value is
            // pushed to ROGRegSetting before the answer is worked out.
            if (IsNotifyChange)
            {
                UpdatedConfigData();
                ROGRegSetting.KeepOCStatusOnVolatile(g_SetValue);
            }
            // Example: Auto=1 with Set=1 returns true, and Auto=1 with Set=0 returns false; any
            // Auto other than 1 ignores Set and defers to the status kept by ROGRegSetting.
            if (g_AutoValue == 1)
            {
                return g_SetValue == 1;
            }
            else
            {
                return ROGRegSetting.GPUTweakIsOCStatusOnVolatile();
            }
        }

        private void UpdatedConfigData()
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

            // One 4096-character buffer is reused for all three reads.
            StringBuilder lpReturnString = new StringBuilder(4096);
            BriveriaWin32API.Kernel32.GetPrivateProfileString("Main", "Set", "0", lpReturnString, lpReturnString.Capacity, g_ConfigPath);
            if (!int.TryParse(lpReturnString.ToString(), out g_SetValue))
            {
                g_SetValue = 0;
            }

            BriveriaWin32API.Kernel32.GetPrivateProfileString("Main", "Auto", "0", lpReturnString, lpReturnString.Capacity, g_ConfigPath);
            if (!int.TryParse(lpReturnString.ToString(), out g_AutoValue))
            {
                g_AutoValue = 0;
            }

            lpReturnString.Clear();
            BriveriaWin32API.Kernel32.GetPrivateProfileString("Main", "Path", "", lpReturnString, lpReturnString.Capacity, g_ConfigPath);
            g_GPUTweakPath = lpReturnString.ToString();

            Logger.log_info("End - Set : " + g_SetValue.ToString() + " Auto : " + g_AutoValue.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        public bool Initialization(Action ModeNotifyEvent)
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            IsInitialization = true;

            if (!Directory.Exists(DEFAULT_CONFIGFILE_PATH))
            {
                DirectorySecurity dSecurity = new DirectorySecurity();
                // Grants the Everyone group full control, inherited by files and subfolders,
                // letting any account write the config file.
                dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                Directory.CreateDirectory(DEFAULT_CONFIGFILE_PATH, dSecurity);
            }

            g_ConfigPath = DEFAULT_CONFIGFILE_PATH + "\\" + DEFAULT_CONFIGFILE_FILE;
            // A missing file is seeded with Set=0 and Auto=0, the same defaults used when a key
            // can't be read.
            if (!File.Exists(g_ConfigPath))
            {
                BriveriaWin32API.Kernel32.WritePrivateProfileString("Main", "Set", "0", g_ConfigPath);
                BriveriaWin32API.Kernel32.WritePrivateProfileString("Main", "Auto", "0", g_ConfigPath);
            }

            if (ModeNotifyEvent != null)
            {
                g_ModeNotifyEvent = ModeNotifyEvent;
                g_WaitingUpdated = new DispatcherTimer();
                // A newly created timer's interval is zero, so adding 500 ms gives a 500 ms delay.
                g_WaitingUpdated.Interval += new TimeSpan(0, 0, 0, 0, 500);
                g_WaitingUpdated.Tick += new EventHandler(WaitingUpdated_Tick);
                // A watcher failure overrides the earlier true, so the result tells whether change
                // notifications are active.
                IsInitialization = RegisterFileSystemWatcher();
            }

            UpdatedConfigData();

            if (g_AutoValue == 1)
            {  // Only setting when OC Mode Setting : 1
                ROGRegSetting.KeepOCStatusOnVolatile(g_SetValue);
            }

            Logger.log_info("End - " + IsInitialization.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            return IsInitialization;
        }

        public void Uninitialization()
        {
            if (watcher != null)
            {
                watcher.Dispose();
            }
            watcher = null;
            if (g_WaitingUpdated != null)
            {
                g_WaitingUpdated.Stop();
            }
            g_WaitingUpdated = null;
            g_ModeNotifyEvent = null;
        }

        /// <summary>
        /// The timer is stopped first so the callback runs once per burst of writes, until the next
        /// change restarts it.
        /// </summary>
        void WaitingUpdated_Tick(object sender, EventArgs e)
        {
            g_WaitingUpdated.Stop();

            if (g_ModeNotifyEvent != null)
            {
                g_ModeNotifyEvent();
            }
        }

        /// <summary>
        /// An existing watcher is just re-enabled; any exception is swallowed and reported as
        /// false.
        /// </summary>
        private bool RegisterFileSystemWatcher()
        {
            bool bResult = false;
            try
            {
                if (watcher == null)
                {
                    watcher = new System.IO.FileSystemWatcher();
                    watcher.Path = DEFAULT_CONFIGFILE_PATH;
                    watcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
                    watcher.Filter = DEFAULT_CONFIGFILE_FILE;
                    watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
                    watcher.EnableRaisingEvents = true;
                }
                else
                {
                    watcher.EnableRaisingEvents = true;
                }
                bResult = true;
            }
            catch (Exception)
            {
            }
            return bResult;
        }

        /// <summary>
        /// Stop then Start resets the countdown, so the callback fires 500 ms after the last write
        /// in a burst.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            g_WaitingUpdated.Stop();
            g_WaitingUpdated.Start();
        }
    }
}
