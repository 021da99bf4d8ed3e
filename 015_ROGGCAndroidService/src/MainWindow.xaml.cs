/*
 * Runs a hidden WPF window that links a desktop application, found by its window title, with a
 * client device that connects over the network. The constructor sets up the window handle, message
 * hook and timers, and a background worker reads the connection mode before a socket helper is
 * started; that helper reports connection events to the socket status handler at the end. When a
 * client connects, a ValraRenNetworkHelper is created and RegisterForNotifications registers the
 * remaining messages, so WndProc can turn broadcasts from other programs into commands sent
 * through that helper. Power, hotkey, registry and overclock events restart
 * CollectionNotifyEventTimer, whose tick runs SyncStatus to push packed status integers, so a
 * burst of events leads to one send. A failed start, a disconnect, or the desktop application
 * exiting before a client connects closes the window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using PriveTo;
using PriveTo.MonitorInformation;
using TelvoTro;
using TelvoTro.ROGRegistry;
using TelvoTro.ELVAVELSystemInformation;
using TelvoTro.ELVAVELFreeUpMemory;
using SelriNia;
using TorvoTix;

namespace ROGGCAndroidService
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region "Parameter"


        /// <summary>
        /// Receive that launch ROG Important Notification page notified message.
        /// </summary>
        protected const UInt32 LAUNCH_ASUS_PORTAL_WITHOUT_TOAST_MSG = 1;

        /// <summary>
        /// Receive that launch ROG Important Notification page notified message.
        /// </summary>
        protected const UInt32 LAUNCH_ASUS_PORTAL_WITH_TOAST_MSG = 2;

        protected const UInt32 ASUS_DISABLE_WINDOWS_KEY_TOAST_MSG = 3;

        /// <summary>
        /// Receive Display ASUS Product Protal page message.
        /// </summary>
        protected const UInt32 DISPLAY_ASUS_PORTAL_WITHOUT_TOAST_MSG = 4;

        /// <summary>
        /// Numbered separately from the toast constants above, so the values 1 and 2 appear in both
        /// groups.
        /// </summary>
        protected const UInt32 ASUS_ROG_WIN_KEY_STATUS_MESSAGE = 1;

        protected const UInt32 ASUS_ROG_ROG_KEY_STATUS_MESSAGE = 2;

        /// <summary>
        /// Windows session change message.
        /// </summary>
        private const Int32 WM_WTSSESSION_CHANGE = 0x2B1;

        /// <summary>
        /// Session change reason: the console session was disconnected.
        /// </summary>
        private const Int32 WTS_CONSOLE_DISCONNECT = 0x2;
        
        /// <summary>
        /// Register the ROG device is notified to window toast message event.
        /// </summary>
        protected UInt32 MSG_ASUS_ROG_WINDOW_TOAST = 0;
        /// <summary>
        /// Register the control roggc function to call message event.
        /// </summary>
        protected UInt32 MSG_ASUS_ROG_WINDOW_CONTROL = 0;
        /// <summary>
        /// Register the touchpad on/off status event.
        /// </summary>
        protected UInt32 TOUCHPAD_STATUS_REPORTED_FROM_ATKHOTKEY_ASUS_ATK = 0;

        /// <summary>
        /// Register the color profile change function to system message event.
        /// </summary>
        protected UInt32 MSG_COLOR_PROFILE_CHANGE_FROM_ACMON = 0;
        /// <summary>
        /// Register the atk hotkey notification from bios to system message event.
        /// </summary>
        protected UInt32 MSG_ATK_HOTKEY_NOTIFICATION_FROM_BIOS = 0;

        /// <summary>
        /// Register that the other program to sync the ROG Gaming Center message event.
        /// </summary>
        protected UInt32 MSG_SYNC_FUNC_MESSAGE = 0;

        /// <summary>
        /// Register that the AURA Profile Change to system message event.
        /// </summary>
        protected UInt32 MSG_AURA_PROFILE_CHANGE_EVENT = 0;

        /// <summary>
        /// Register that the AURA Core Profile Change to system message event.
        /// </summary>
        protected UInt32 MSG_AURA_CORE_PROFILE_CHANGE_EVENT = 0;
        /// <summary>
        /// Register that the MACRO KEY Profile Change to system message event.
        /// </summary>
        protected UInt32 MSG_MARCOKEY_PROFILE_CHANGE_EVENT = 0;

        /// <summary>
        /// Record the current device using AC/DC
        /// </summary>
        private Int32 g_IsACModel = 0;
        
        /// <summary>
        /// Record the current dock/ Rog phone status.
        /// </summary>
        private DOCKING_STATUS g_DockingStatus = DOCKING_STATUS.DOCKING_STATUS_PHONE_UNDOCKED;

        /// <summary>
        /// Record the double power latest status;
        /// </summary>
        private DOUBLE_POWER_STATUS g_DoublePowerStatus = DOUBLE_POWER_STATUS.DOUBLE_POWER_STATUS_NORMAL;

        /// <summary>
        /// Record the turbo gear mode status.
        /// </summary>
        private Int32 g_RealTurboGearMode = 0;

        /// <summary>
        /// Record the current NVPref PowerLimiter ID number.
        /// </summary>
        private Int32 g_CurrentNVPrefLimiter = -1;

        /// <summary>
        /// Record the current ASUS GPU Tweak II IsOverClockEnable value.
        /// </summary>
        private Boolean g_GPUTweakIsOC = false;

        /// <summary>
        /// Determine the current support overclock feat.
        /// </summary>
        private Boolean g_IsOnlyGPU = false;

        /// <summary>
        /// Determine the current windows close is triggered from ROG Desktop UI.
        /// </summary>
        private Boolean IsCloseByDesktopUI = false;

        /// <summary>
        /// Determine is support H control window.
        /// </summary>
        private Boolean IsSupportHCotnrolWindow = false;
        #endregion

        #region "Event Hook"
        /// <summary>
        /// Register is notified message by RegisterForNotifications. When happen the event to notify the register application.
        /// </summary>
        private void RegisterForNotifications()
        {
            // This runs only from the ConnectedClient case of the socket status handler, so the
            // message ids below keep their initial 0 until a client has connected.
            try
            {
                Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);

                // Each call returns a message id for the given name string against this window's
                // handle; WndProc compares incoming msg values with the ids stored here.
                MSG_COLOR_PROFILE_CHANGE_FROM_ACMON = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "Color profile changed from ACMON");
                MSG_ATK_HOTKEY_NOTIFICATION_FROM_BIOS = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ACPI Notification through ATKHotkey from BIOS");

                MSG_AURA_CORE_PROFILE_CHANGE_EVENT = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ASUS ROG Aura Core Profile Modify Message");
                MSG_MARCOKEY_PROFILE_CHANGE_EVENT = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ASUS ROG Macro Key Profile Modify Message");
                MSG_AURA_PROFILE_CHANGE_EVENT = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ASUS ROG Aura Profile Modify Message");

                MSG_ASUS_ROG_WINDOW_CONTROL = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ASUS ROG Gaming Center Window Control MESSAGE");
                MSG_ASUS_ROG_WINDOW_TOAST = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "ASUS ROG Gaming Center Window Toast MESSAGE");
                TOUCHPAD_STATUS_REPORTED_FROM_ATKHOTKEY_ASUS_ATK = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "Touchpad status reported from ATKHotkey");

                // The control id is copied into three static helpers; these copies are made only
                // after the registration just above.
                RelayCommandHelper.ControlMessage = MSG_ASUS_ROG_WINDOW_CONTROL;
                ValraRenNetworkHelper.MSG_ASUS_ROG_WINDOW_CONTROL = MSG_ASUS_ROG_WINDOW_CONTROL;
                DisableWinKeyControl.DisableWinKeyControlMessage = MSG_ASUS_ROG_WINDOW_CONTROL;
                // Subscribes RegistryChangeEvent; a new subscription is added each time this
                // method runs.
                RelayCommandNotifyHelper.RegistryChangeAction += RegistryChangeEvent;

                // Asks Windows to send WM_POWERBROADCAST with PBT_POWERSETTINGCHANGE to this
                // window when the AC/DC power source changes; WndProc passes those messages to
                // OnPowerBroadcast.
                IntPtr AsusROGACDCNotify = User32.RegisterPowerSettingNotification(g_windowHandle, ref User32.GUID_ACDC_POWER_SOURCE, User32.DEVICE_NOTIFY_WINDOW_HANDLE);

                // Seeds the cached gear mode, so RegistryChangeEvent reacts only to later
                // differences from this value.
                g_RealTurboGearMode = ROGRegSetting.GetRealTurboGearMode();

                // Asks for the touchpad status to be reported under the touchpad message id;
                // messages with that id reach the first branch of WndProc.
                BriveriaAPIClass.RequestTouchpadStatusSync(TOUCHPAD_STATUS_REPORTED_FROM_ATKHOTKEY_ASUS_ATK, g_windowHandle);

                Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // All steps share one try block, so a failure leaves the later registrations
                // undone and is only logged.
                Logger.log_error("Exception - " + ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// ASUS GPU Tweak II OverClock status notify change event
        /// </summary>
        private void ASUSGPUTweakNotifyEvent()
        {
            // Stopping before the read and starting after it restarts the 500 ms interval, so
            // SyncStatus runs half a second after the last of several quick notifications.
            CollectionNotifyEventTimer.Stop();
            // Called back by the overclock helper, which gets this method in Initialization in
            // Window_Loaded; re-reads the overclock flag, passing true where the first read passed
            // false.
            if (g_AsusGPUTweakClas != null)
                g_GPUTweakIsOC = g_AsusGPUTweakClas.GPUTweakIsOCStatus(true);
            CollectionNotifyEventTimer.Start();
        }
        /// <summary>
        /// 電源模式異動status message event trigger。
        /// </summary>
        /// <param name="wParam">wParam accumulative value.</param>
        /// <param name="lParam">lParam value.</param>
        private void OnPowerBroadcast(IntPtr wParam, IntPtr lParam)
        {
            Logger.log_info("Begin - wParam " + wParam.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            // Other power broadcast events, such as suspend or resume, also arrive here and are
            // only logged.
            if (wParam.ToInt64() == User32.PBT_POWERSETTINGCHANGE)
            {
                // lParam points to a POWERBROADCAST_SETTING structure owned by the sender; it is
                // copied into managed memory before any field is read.
                POWERBROADCAST_SETTING ps = (POWERBROADCAST_SETTING)Marshal.PtrToStructure(lParam, typeof(POWERBROADCAST_SETTING));

                // Only the AC/DC setting registered in RegisterForNotifications is acted on.
                if (ps.PowerSetting == User32.GUID_ACDC_POWER_SOURCE)
                {
                    CollectionNotifyEventTimer.Stop();
                    // For the AC/DC power source setting, Data 0 means AC power and other values
                    // mean battery or short-term power. The stored value becomes the top byte of
                    // the TurboGear status in SyncStatus, and SyncStatus also tests 0x02000000 as
                    // the AC case for ECO mode. The field stays 0 until the first notification.
                    if (ps.Data == 0)
                        g_IsACModel = 0x02000000;
                    else
                        g_IsACModel = 0x01000000;
                    CollectionNotifyEventTimer.Start();
                    Logger.log_info("Is AC Model - " + g_IsACModel.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// ATK Notify event callback
        /// </summary>
        /// <param name="obj"></param>
        public void ATKNotifyEvent(object obj)
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Does no work itself; restarting the timer schedules SyncStatus, which re-reads
            // docking and power status. The obj argument is not used.
            CollectionNotifyEventTimer.Stop();
            CollectionNotifyEventTimer.Start();
            // g_DockingStatus is refreshed only inside SyncStatus, so this logs the value from the
            // previous sync.
            Logger.log_info("End - " + g_DockingStatus.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// RegistryChangeEvent
        /// </summary>
        public void RegistryChangeEvent()
        {
            Int32 currentvalue = 0;

            // Compares the gear mode held by RelayCommandHelper with the cached copy; only a
            // change schedules a sync, so repeated notifications with the same value send nothing.
            currentvalue = RelayCommandHelper.RealTurboGearMode;
            if( currentvalue != g_RealTurboGearMode)
            {
                CollectionNotifyEventTimer.Stop();
                g_RealTurboGearMode = RelayCommandHelper.RealTurboGearMode;
                CollectionNotifyEventTimer.Start();
            }

            // The limiter id is sent at once, not through the timer. Since the cache starts at -1,
            // a first value of -1 sends nothing, while a first value of 0 sends 0.
            currentvalue = RelayCommandHelper.GPUPerLimiterID;
            if( currentvalue != g_CurrentNVPrefLimiter)
            {
                g_CurrentNVPrefLimiter = currentvalue;
                // Negative ids are sent as 0: a change from 2 to -1 sends GPUPERFLIMIT with the
                // value 0.
                if (g_CurrentNVPrefLimiter >= 0)
                    g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUPERFLIMIT, DATATYPE.INTEGER, currentvalue));
                else
                    g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUPERFLIMIT, DATATYPE.INTEGER, 0));
            }
        }

        /// <summary>
        /// SyncStatus
        /// </summary>
        private void SyncStatus()
        {
            Int32 DataStatus = 0;

            // Each block runs only when its bit is set in AppList.SUPPORT_APPLICATION_LIST; with
            // neither bit set, nothing is sent.
            if (((AppList.SUPPORT_APPLICATION_LIST) & (AppList.ECOMode)) == AppList.ECOMode)
            {
                //Sync ECO CHeck is Ac to add bit operation
                if (g_IsACModel == 0x02000000)
                {
                    // On AC power with ECO mode enabled through ATKHelper, bit 0x100 is set; on
                    // battery, or before any power notification, this bit stays clear.
                    if (ATKHelper.IsEnableECOMode())
                    {
                        DataStatus = 0x100;
                    }
                }
                if (ROGRegSetting.GetECOModeStatus())
                {
                    // The registry ECO status adds bit 0x1, so AC power with both flags gives
                    // 0x101 and the registry flag alone gives 0x1.
                    DataStatus = DataStatus | 0x1;
                }
                g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.ECOMODE, DATATYPE.INTEGER, DataStatus));
            }

            if (((AppList.SUPPORT_APPLICATION_LIST) & (AppList.TurboGear)) == AppList.TurboGear)
            {
                // Cleared so the ECO value does not carry into the gear value.
                DataStatus = 0;
                Int32 _turboGearMode = ROGRegSetting.GetTurboGearMode();
                // While overclocking is on, a fixed code replaces the composed status: 0x03000001
                // when the configured type was GPU-only, 0x03000004 when the real gear is 4. In
                // any other case DataStatus stays 0 and the normal path below runs.
                if (g_GPUTweakIsOC)
                {
                    if (g_IsOnlyGPU)
                        DataStatus = 0x03000001;
                    else
                    {
                        if (g_RealTurboGearMode == 4)
                            DataStatus = 0x03000004;
                    }
                }
                // Zero here means no overclock code was chosen.
                if (DataStatus == 0)
                {
                    // Registry gear 4 with real gear 1 gives 0x01000000 | 1 = 0x01000001, whatever
                    // the power source or docking state.
                    if ((_turboGearMode == 4) && (g_RealTurboGearMode == 1))
                    {
                        DataStatus = 0x01000000 | g_RealTurboGearMode;
                    }
                    else
                    {
                        // Otherwise the status is built by OR-ing fields: power source in the top
                        // byte, docking in bits 0x30000, power level in bits 0x300, gear in the
                        // low bits. Example: AC (0x02000000), docked (0x20000), standard power
                        // (0x300) and gear 2 give 0x02020302.
                        DataStatus = g_IsACModel;
                        // Docking bits are added only when GetDockingStatus returns true; the ref
                        // argument also updates the cached g_DockingStatus.
                        if (ATKHelper.GetDockingStatus(ref g_DockingStatus))
                        {
                            if (g_DockingStatus == DOCKING_STATUS.DOCKING_STATUS_DOCKED)
                                DataStatus |= 0x20000;
                            else if (g_DockingStatus == DOCKING_STATUS.DOCKING_STATUS_PHONE_DOCKED)
                                DataStatus |= 0x10000;
                        }

                        // Same pattern for the power level; any other value, such as the NORMAL
                        // starting value, adds no bits.
                        if (ATKHelper.GetPowerStatus(ref g_DoublePowerStatus))
                        {
                            if (g_DoublePowerStatus == DOUBLE_POWER_STATUS.DOUBLE_POWER_STATUS_STANDARD)
                                DataStatus |= 0x300;
                            else if (g_DoublePowerStatus == DOUBLE_POWER_STATUS.DOUBLE_POWER_STATUS_HIGH)
                                DataStatus |= 0x200;
                            else if (g_DoublePowerStatus == DOUBLE_POWER_STATUS.DOUBLE_POWER_STATUS_LOW)
                                DataStatus |= 0x100;
                        }
                        // The gear is OR-ed in, so a gear value above 0xFF would overlap the power
                        // bits.
                        DataStatus |= g_RealTurboGearMode;
                    }
                }

                g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.TURBOGEAR, DATATYPE.INTEGER, DataStatus));
            }

            // Logs whichever value DataStatus last held: the gear status if that block ran, else
            // the ECO value, else 0.
            Logger.log_info("End - Status : " + DataStatus.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Collection notify timer tick, sync the status once the network helper is ready.
        /// </summary>
        /// <param name="sender">callback function sender</param>
        /// <param name="e">event info</param>
        private void CollectionNotifyEventTimer_Tick(object sender, EventArgs e)
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            DispatcherTimer _timer = (DispatcherTimer)sender;
            // The timer acts as one-shot: it stops on every tick and restarts only in the retry
            // path below or from the event handlers.
            _timer.Stop();
            // Syncs at once when the network helper reports that it is initialized.
            if (g_ValraRenHelper != null && g_ValraRenHelper.IsInitialization)
            {
                SyncStatus();
            }
            else if (_timer.Tag != null)
            {
                // Tag is the retry count, set to 0 in Window_Loaded. Ticks that find 0 through 9
                // raise it and restart, giving up to ten 500 ms retries; the tick that finds 10
                // syncs anyway if a helper exists. The count is never reset, so later ticks that
                // find the helper uninitialized go straight to that sync.
                Int32 _retryCount = (Int32)_timer.Tag;
                if (_retryCount < 10)
                {
                    _timer.Tag = _retryCount + 1;
                    _timer.Start();
                }
                else if (g_ValraRenHelper != null)
                {
                    SyncStatus();
                }
            }
        }

        /// <summary>
        /// Get the sub directory path of the running executable, create it if it does not exist.
        /// </summary>
        /// <param name="subDirectory">sub directory name.</param>
        /// <returns>directory path, or null on failure.</returns>
        protected String GetRunningExePath(String subDirectory)
        {
            String _path = null;
            try
            {
                // subDirectory is appended with no separator, so it must begin with a backslash:
                // for an executable in folder D, "\\Logs" gives D\Logs, while "Logs" would give
                // DLogs. Modules[0] is the main module of the process.
                String _directory = Path.GetDirectoryName(Process.GetCurrentProcess().Modules[0].FileName) + subDirectory;
                // Creates the folder when it is absent; CreateDirectory also creates missing
                // parent folders.
                if (!Directory.Exists(_directory))
                    Directory.CreateDirectory(_directory);
                _path = _directory;
            }
            catch (Exception)
            {
            }
            // Stays null when any step throws, for example on denied access or an invalid name,
            // because the exception is swallowed.
            return _path;
        }
        #endregion

        #region "Main Message"

        /// <summary>
        /// Timer for get Dock information
        /// </summary>
        private DispatcherTimer CollectionNotifyEventTimer;

        /// <summary>
        /// Timer for sending hotkey message.
        /// </summary>
        private DispatcherTimer FanOverboostHotKeyEventTimer;

        /// <summary>
        /// Handle for Sync service function, and receive message event.
        /// </summary>
        private IntPtr g_windowHandle = IntPtr.Zero;

        #endregion
        
        /// <summary>
        /// Used for connection status.
        /// </summary>
        private Process ValraRenProcess = null;

        /// <summary>
        /// social network type.
        /// </summary>
        private NETWORKTYPE UseNetworkType = NETWORKTYPE.LAN;

        /// <summary>
        /// Sockethelper show 
        /// </summary>
        private ROGSocketHelper g_ROGSocketHelper = null;

        /// <summary>
        /// delegate function to dispatch show
        /// </summary>
        private ConnecteionStatusDelegate DispatcherDelegate = null;

        /// <summary>
        /// ROG gaming center network helper like mailslot function ,admin function that definition sync excuting.
        /// </summary>
        private ValraRenNetworkHelper g_ValraRenHelper = null;

        /// <summary>
        /// ROG monitor information for ROG console good/bad ui and overclock function
        /// </summary>
        private SyteZoByAsyncNamedPipe g_SyteZoInformationPipe = null;

        /// <summary>
        /// ASUS GPU tweaks library handle class
        /// </summary>
        private ASUSGPUTweakClass g_AsusGPUTweakClas = null;

        /// <summary>
        /// trust device is pair with rog console.
        /// </summary>
        private TrustDevice g_ConnectDevice = null;
        
        /// <summary>
        /// Runs both setup steps directly and in order, so the handle, the hook and the timer all
        /// exist before any queued message or worker completion is processed after the constructor
        /// returns.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            MainWindow_SourceInitialized();
            Window_Loaded();
        }

        /// <summary>
        /// Runs Window_Closing on the finalizer thread when the object is collected.
        /// </summary>
        ~MainWindow()
        {
            Window_Closing();
        }

        /// <summary>
        /// Before opening window need to do some pre-condition setting
        /// </summary>
        private void MainWindow_SourceInitialized()
        {
            // Looks up the desktop application's top-level window by its exact title; when there
            // is no such window, Close is called and none of the setup below happens.
            IntPtr hWND = User32.FindWindow(IntPtr.Zero, "ASUS ROG Gaming Center");
            if (hWND == IntPtr.Zero)
            {
                Close();
            }
            else
            {
                Int32 lpdwProcessId = 0;
                // The thread id is not used; only the process id, filled in through the ref
                // argument, matters.
                UInt32 dwThreadId = User32.GetWindowThreadProcessId(hWND, ref lpdwProcessId);
                ValraRenProcess = Process.GetProcessById(lpdwProcessId);
                // EnableRaisingEvents must be true for Process.Exited to fire; the handler is
                // detached again once a client connects.
                ValraRenProcess.EnableRaisingEvents = true;
                ValraRenProcess.Exited += P_Exited;

                // EnsureHandle creates the native window handle without showing the window, so
                // messages can be received from this point on.
                g_windowHandle = new WindowInteropHelper(this).EnsureHandle();

                //register sync function event
                MSG_SYNC_FUNC_MESSAGE = BriveriaAPIClass.RegistrySpecialWindowMessage(g_windowHandle, "Sync ROG Gaming Center Message With Other Application");
                // The sync id is registered here, before any client connects, because the socket
                // status handler reports connection status with it and WndProc must recognize sync
                // requests such as REMOTECONNECTMODE while no client is connected.
                ValraRenNetworkHelper.MSG_SYNC_FUNC_MESSAGE = MSG_SYNC_FUNC_MESSAGE;
                ACPISimulationAPIHelper.WindowsHandle = g_windowHandle;
                HwndSource source = HwndSource.FromHwnd(g_windowHandle);
                // From here WndProc sees each message sent to this handle before WPF's default
                // handling.
                source.AddHook(WndProc);
                // Needed for WM_WTSSESSION_CHANGE to arrive; WndProc uses it to react to a console
                // disconnect.
                Wtsapi32.WTSRegisterSessionNotification(g_windowHandle, Wtsapi32.NOTIFY_FOR_THIS_SESSION);

                if (ROGRegSetting.IsEnableNormalLog())
                {
                    String OutputPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // Each start gets its own log file, named with the hour, minute and second as
                    // two digits each, so a start at 9:05:07 ends in 090507; it is written to a
                    // subfolder of the common application data folder.
                    Logger.init(String.Format("ROGAndroidServiceLog_{0:00}{1:00}{2:00}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second), OutputPath + "\\ASUS\\ValraRen");
                    Logger.enable(-1);
                }

                // Library setup runs off the UI thread; the socket helper is started only when the
                // worker completes.
                BackgroundWorker bg = new BackgroundWorker();

                bg.DoWork += new DoWorkEventHandler(InitialLibrary_DoWork);
                bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(InitialLibrary_RunWorkerCompleted);
                bg.RunWorkerAsync();

                // The replacement package path is read only when the registry flag asks for it.
                if (ROGRegSetting.IsRelpaceATKPackage())
                    ROGRegSetting.UsedATKPackagePath = GamingCenterHelper.GetATKPackageRegPath();
            }
        }

        /// <summary>
        /// P_Exited
        /// </summary>
        /// <param name="sender">callback function sender</param>
        /// <param name="e">event info</param>
        private void P_Exited(object sender, EventArgs e)
        {
            // Process.Exited fires on a thread-pool thread, so the status handler is run on the UI
            // thread with Dispatcher.Invoke; reporting DisconnectClient makes it close the window.
            // Before the socket helper starts, DispatcherDelegate is null and nothing happens.
            if (DispatcherDelegate != null)
                Dispatcher.Invoke(DispatcherDelegate, ConnectStatus.DisconnectClient, false);
        }

        /// <summary>
        /// InitialLibrary_DoWork
        /// </summary>
        /// <param name="sender">callback function sender</param>
        /// <param name="e">DoWorkEventArgs parameter</param>
        private void InitialLibrary_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a worker thread; the mode is read here so that the completed handler, which
            // runs afterwards, starts the socket helper with the registry setting.
            UseNetworkType = (NETWORKTYPE)ROGRegSetting.UseConnectMode;
            // This pipe object is later passed to each ValraRenNetworkHelper created on
            // connection.
            g_SyteZoInformationPipe = new SyteZoByAsyncNamedPipe();
        }
        
        /// <summary>
        /// InitialLibrary_RunWorkerCompleted
        /// </summary>
        /// <param name="sender">callback function sender</param>
        /// <param name="e">RunWorkerCompletedEventArgs parameter</param>
        private void InitialLibrary_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread, because the worker was started from it.
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            g_ROGSocketHelper = new ROGSocketHelper();
            // The same delegate is kept for P_Exited, Dispatcher_Function and the
            // REMOTECONNECTMODE restart.
            DispatcherDelegate = new ConnecteionStatusDelegate(ROGSocketHelper_ConnectionStatusEvent);
            // From here on, connection events arrive in the socket status handler.
            g_ROGSocketHelper.Start(UseNetworkType, DispatcherDelegate);
            Logger.log_info("End -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Windows Loaded event 
        /// </summary>
        private void Window_Loaded()
        {
            String DllDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().Modules[0].FileName);
           
            if (Environment.Is64BitProcess)
                DllDirectory += "\\x64";
            else
                DllDirectory += "\\x86";
            // Adds the architecture-specific subfolder to the DLL search path, so native libraries
            // loaded later by name resolve to the matching x64 or x86 build.
            Kernel32.SetDllDirectory(DllDirectory);

            #region "Windows Timer init" 
            //Call dock status timer initial.
            CollectionNotifyEventTimer = new DispatcherTimer();
            // Tag starts as the retry counter read in the tick handler; the timer is not started
            // here, only by later handlers.
            CollectionNotifyEventTimer.Tag = 0;
            // This 500 ms is the delay between the last restart and SyncStatus.
            CollectionNotifyEventTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            CollectionNotifyEventTimer.Tick += CollectionNotifyEventTimer_Tick;
            #endregion

            #region "Xml helper init"
            g_ConnectDevice = new TrustDevice();
            #endregion

            #region "set gb string"
            // Unit strings come from the window resources; a missing key falls back to the English
            // word.
            Object currentresource = TryFindResource("GB");
            if (currentresource == null)
                SystemInformationHelper.GBString = "GB";
            else
                SystemInformationHelper.GBString = currentresource.ToString();

            currentresource = TryFindResource("Available");
            if (currentresource == null)
                SystemInformationHelper.availableString = "available";
            else
                SystemInformationHelper.availableString = currentresource.ToString();
            #endregion

            #region "set overclock service dll"
            {
                // Types 1 and 3 create the overclock helper, and type 3 also marks GPU-only
                // overclocking, which SyncStatus reports as 0x03000001. Any other type leaves the
                // helper null and g_GPUTweakIsOC false.
                Int32 SupportOverClockType = ROGRegSetting.GetSupportOverClockType();
                if((SupportOverClockType == 1)||
                   (SupportOverClockType == 3))
                {
                    // A helper left from an earlier setup is released before a new one is created.
                    if (g_AsusGPUTweakClas != null)
                    {
                        g_AsusGPUTweakClas.Uninitialization();
                        g_AsusGPUTweakClas = null;
                    }

                    g_AsusGPUTweakClas = new ASUSGPUTweakClass();
                    // ASUSGPUTweakNotifyEvent is registered as the change callback before the
                    // first status read.
                    g_AsusGPUTweakClas.Initialization(ASUSGPUTweakNotifyEvent);
                    g_IsOnlyGPU = SupportOverClockType == 3;
                    g_GPUTweakIsOC = g_AsusGPUTweakClas.GPUTweakIsOCStatus(false);
                }
            }
            #endregion

            // BRIVERIASmartGestureHelper loads the touchpad library that this finds.
            BRIVERIASmartGestureHelper.BriveriaSGIsExist();

            #region "Splendid control"
            // The callback receives mode changes and GameVisualChangeEvent stores them in static
            // fields of ValraRenNetworkHelper; the instance is not kept in a field.
            SplendidControl _splendidcontrol = new SplendidControl(true, true, GameVisualChangeEvent);
            #endregion
        }

        /// <summary>
        /// GameVisualChangeEvent
        /// </summary>
        /// <param name="SupportAppList">Application list</param>
        /// <param name="_currSplendidMode">_currSplendidMode value</param>
        /// <param name="IsSupportMode">IsSupportMode value</param>
        private static void GameVisualChangeEvent(UInt64 SupportAppList, ESplendidMode _currSplendidMode, Boolean IsSupportMode)
        {
            // RESET_COLOR clears Splendid support. The last valid mode in g_SplendidStatus is
            // left as it was.
            if (_currSplendidMode == ESplendidMode.RESET_COLOR)
            { 
                ValraRenNetworkHelper.g_IsSplendidSupportMode = false;
            }
            else
            {
                ValraRenNetworkHelper.g_IsSplendidSupportMode = true;
                // Any other mode is stored as its integer value and turns support on.
                ValraRenNetworkHelper.g_SplendidStatus = (int)_currSplendidMode;
            }
        }

        /// <summary>
        /// window closing destory resources
        /// </summary>
        private void Window_Closing()
        {
            // Stops the network helper, releases the overclock helper and then clears the
            // references, so a repeated call, such as from WM_CLOSE and later the finalizer, skips
            // Stop and Uninitialization.
            if (g_ValraRenHelper != null)
                g_ValraRenHelper.Stop();
            if (g_AsusGPUTweakClas != null)
                g_AsusGPUTweakClas.Uninitialization();
            g_AsusGPUTweakClas = null;
            g_SyteZoInformationPipe = null;
            g_ValraRenHelper = null;
        }

        /// <summary>
        /// Window main message pump implement function.
        /// </summary>
        /// <param name="hwnd">handle.</param>
        /// <param name="msg">Windows message.</param>
        /// <param name="wParam">wParam accumulative value.</param>
        /// <param name="lParam">lParam value.</param>
        /// <param name="handled">is message handle.</param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Every branch returns IntPtr.Zero. handled is set only for power, color profile,
            // hotkey, macro key and sync messages, so the others still get WPF's default handling.
            // An exception from any branch is logged at info level and swallowed, and the hook
            // keeps running.
            try
            {
                if (msg == TOUCHPAD_STATUS_REPORTED_FROM_ATKHOTKEY_ASUS_ATK)
                {
                    //ATK Must not to dispatch to click event to ASC
                    if (wParam == new IntPtr((Int32)ATKHotkeyAPI.ATK_ControlMethodWarrantyReminder.BEFORE_W))
                    {
                        // After this reply the flag stays true, and the TOUCHPAD_ON_OFF hotkey
                        // branch below stops syncing, which leaves this branch as the only
                        // touchpad sync path.
                        IsSupportHCotnrolWindow = true;
                        PrecisionTouchpadHelper.TOUCHPAD_MESSAGE = TOUCHPAD_STATUS_REPORTED_FROM_ATKHOTKEY_ASUS_ATK;

                        if (g_ValraRenHelper != null)
                        {
                            // Blocks the UI thread for 500 ms before reading the touchpad state;
                            // other messages wait meanwhile.
                            Thread.Sleep(500);
                            BRIVERIASmartGestureHelper _touchpadcontrol = new BRIVERIASmartGestureHelper();
                            if (_touchpadcontrol.IsInitizated)
                            {
                                Int32 _TouchPadStatus = 0;
                                // Sends 1 when the touchpad reads off and 0 for any other state;
                                // the library is released before the value is sent.
                                if (_touchpadcontrol.BriveriaTPStatusRead() == TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF)
                                    _TouchPadStatus = 1;
                                _touchpadcontrol.ReleaseBriveriaTPLibrary();
                                g_ValraRenHelper.SyncROGFunc(ROGSYNCFUNC.DISABLETOUCHPAD, new IntPtr(_TouchPadStatus));
                            }
                        }
                    }
                }
                else if (msg == WmAPI.WM_POWERBROADCAST)
                {
                    // Only power messages reach OnPowerBroadcast, which reads the AC/DC setting
                    // from lParam.
                    OnPowerBroadcast(wParam, lParam);
                    handled = true;
                }
                else if (msg == MSG_COLOR_PROFILE_CHANGE_FROM_ACMON)
                {
                    if (g_ValraRenHelper != null && g_ValraRenHelper.IsInitialization)
                    {
                        // UInt32.MaxValue in wParam means a reset, and any other value is cast to
                        // an ESplendidMode. Messages that arrive before the helper is initialized
                        // are dropped.
                        if (wParam == (IntPtr)UInt32.MaxValue)
                            g_ValraRenHelper.SplendidChangeEvent(AppList.UWPGameVisual, ESplendidMode.RESET_COLOR, false);
                        else
                            g_ValraRenHelper.SplendidChangeEvent(AppList.UWPGameVisual, (ESplendidMode)(Int32)wParam, true);
                    }
                    handled = true;
                }
                else if (msg == MSG_ATK_HOTKEY_NOTIFICATION_FROM_BIOS)
                {
                    // The control center, gaming center and settings hotkeys only schedule a
                    // status sync through ATKNotifyEvent.
                    if (((Int32)wParam == (Int32)ATKHotkeyAPI.ATK_HotkeyNotification.ATK_CONTROL_CENTER)||
                        (((Int32)wParam == (Int32)ATKHotkeyAPI.ATK_HotkeyNotification.GAMING_CENTER)) || 
                        (((Int32)wParam == (Int32)ATKHotkeyAPI.ATK_HotkeyNotification.ASUS_SETTING))
                        )
                    {
                        ATKNotifyEvent((Int32)wParam);
                    }
                    else if ((Int32)wParam == (Int32)ATKHotkeyAPI.ATK_HotkeyNotification.FAN_OVER_BOOST)
                    {
                        // The fan-boost timer is created on first use and reused; Stop and Start
                        // make repeated presses send one command, 500 ms after the last press.
                        if (FanOverboostHotKeyEventTimer == null)
                        {
                            FanOverboostHotKeyEventTimer = new DispatcherTimer();
                            FanOverboostHotKeyEventTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                            FanOverboostHotKeyEventTimer.Tick += FanOverboostHotKeyEventTimer_Tick;
                        }
                        FanOverboostHotKeyEventTimer.Stop();
                        FanOverboostHotKeyEventTimer.Start();
                    }
                    else if (((Int32)wParam == (Int32)ATKHotkeyAPI.ATK_HotkeyNotification.TOUCHPAD_ON_OFF))
                    {
                        // Skipped once the touchpad reply has been seen, or when no client helper
                        // exists.
                        if ((g_ValraRenHelper != null) && !IsSupportHCotnrolWindow)
                        {
                            Thread.Sleep(500);
                            BRIVERIASmartGestureHelper _touchpadcontrol = new BRIVERIASmartGestureHelper();
                            if (_touchpadcontrol.IsInitizated)
                            {
                                Int32 _TouchPadStatus = 0;
                                if (_touchpadcontrol.BriveriaTPStatusRead() == TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF)
                                    _TouchPadStatus = 1;
                                _touchpadcontrol.ReleaseBriveriaTPLibrary();
                                g_ValraRenHelper.SyncROGFunc(ROGSYNCFUNC.DISABLETOUCHPAD, new IntPtr(_TouchPadStatus));
                            }
                        }
                    }
                    // Every hotkey notification is marked handled, including codes with no
                    // matching branch.
                    handled = true;
                }
                else if (msg == MSG_MARCOKEY_PROFILE_CHANGE_EVENT)
                {
                    
                    if (g_ValraRenHelper != null)
                    {
                        // Only wParam 0 or 1 is forwarded; lParam is passed unchanged as the
                        // profile number, unlike the Aura branches, which add one.
                        if (((Int32)wParam == 0)|| 
                            ((Int32)wParam == 1))
                            g_ValraRenHelper.MacroKeyProfileChangeEvent((UInt32)lParam);
                    }
                    Logger.log_info(msg.ToString() + " : " + wParam.ToString() + " - " + lParam.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                    handled = true;
                }
                else if (msg == MSG_AURA_PROFILE_CHANGE_EVENT)
                {
                    
                    if (g_ValraRenHelper != null)
                    {
                        if (((Int32)wParam == 0) ||
                            ((Int32)wParam == 1))
                        {
                            // lParam is shifted by one, so a notified 0 is forwarded as profile 1.
                            // The Aura messages leave handled false.
                            g_ValraRenHelper.ROGAuraProfileChangeEvent((UInt32)((Int32)lParam + 1));
                        }
                    }
                    Logger.log_info(msg.ToString() + " : " + wParam.ToString() + " - " + lParam.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                else if (msg == MSG_AURA_CORE_PROFILE_CHANGE_EVENT)
                {
                    if (g_ValraRenHelper != null)
                    {
                        if (((Int32)wParam == 0) ||
                            ((Int32)wParam == 1))
                        {
                            // Same shift as the Aura branch: lParam 2 is forwarded as 3.
                            g_ValraRenHelper.ROGAuraCoreProfileChangeEvent((UInt32)((Int32)lParam + 1));
                        }
                    }
                    Logger.log_info(msg.ToString() + " : " + wParam.ToString() + " - " + lParam.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                else if (msg == MSG_SYNC_FUNC_MESSAGE)
                {
                    // wParam carries the sync function code and lParam its argument.
                    ROGSYNCFUNC _asyncfunc = (ROGSYNCFUNC)(Int32)wParam;

                    if (_asyncfunc == ROGSYNCFUNC.REGISTRYCHANGEEVENT)
                    {
                        // RegistryChangeEvent is attached to
                        // RelayCommandNotifyHelper.RegistryChangeAction in
                        // RegisterForNotifications.
                        RelayCommandNotifyHelper.NotifyChange();
                    }
                    else if (_asyncfunc == ROGSYNCFUNC.CONTROLANDROIDSERVICE)
                    {
                        // Set before disconnecting, so the DisconnectClient case of the status
                        // handler skips its status 1 report. With no client helper, the window
                        // closes directly.
                        IsCloseByDesktopUI = true;
                        if (g_ValraRenHelper != null)
                            g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.DISCONNECTED, DATATYPE.WITHOUTDATA, null));
                        else
                            Close();
                    }
                    else if (_asyncfunc == ROGSYNCFUNC.TRUSTDEIVCEMANAGER)
                    {
                        if (g_ROGSocketHelper != null)
                        {
                            // lParam is passed as the request code with false; the refusal path in
                            // the status handler calls the same method with 2 and true.
                            g_ROGSocketHelper.SetConnectionRequest(((Int32)lParam), false);
                        }
                    }
                    else if (_asyncfunc == ROGSYNCFUNC.GPUOverClockChangeEvent)
                    {
                        // Sends only the fixed string "Change"; no offset values go with it here.
                        if (g_ValraRenHelper != null)
                            g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUOVERCLOCKCHANGEEVENT, DATATYPE.STRING, "Change"));
                    }
                    else if (_asyncfunc == ROGSYNCFUNC.SET_TURN_ON_MANUAL_SYNCTOGEAR)
                    {
                        if (g_ValraRenHelper != null)
                        {
                            Int32[] _manualpair = new Int32[2];
                            ROGTurboGearManualConfiguration _manualconfig = new ROGTurboGearManualConfiguration();

                            // An offset that fails to parse, a null string included, leaves 0 in
                            // the pair.
                            Int32.TryParse(_manualconfig.GPUProcessorClockOffset, out _manualpair[0]);
                            Int32.TryParse(_manualconfig.GPUMemoryClockOffset, out _manualpair[1]);
                            _manualconfig = null;

                            // Integer division truncates toward zero: "150000" becomes 150 and
                            // "-2500" becomes -2.
                            if (_manualpair[0] != 0)
                                _manualpair[0] = _manualpair[0] / 1000;
                            if (_manualpair[1] != 0)
                                _manualpair[1] = _manualpair[1] / 1000;
                            g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUOVERCLOCK, DATATYPE.INTEGERARRAY, _manualpair));
                        }
                    }
                    else if (_asyncfunc == ROGSYNCFUNC.REMOTECONNECTMODE)
                    {
                        if (g_ValraRenHelper != null)
                        {
                            // Switching the connection mode first tears down any live client
                            // session.
                            g_ValraRenHelper.Stop();
                            g_ValraRenHelper = null;
                        }

                        // The rebuild happens only when a socket helper exists; otherwise the mode
                        // is not re-read here.
                        if (g_ROGSocketHelper != null)
                        {
                            g_ROGSocketHelper.Stop();
                            g_ROGSocketHelper = null;
                            // Re-read from the registry, so the new socket helper starts with the
                            // current setting.
                            UseNetworkType = (NETWORKTYPE)ROGRegSetting.UseConnectMode;

                            ROGRegSetting.ConnectStatus = 2;
                            // The trusted device's name and address are cleared before the helper
                            // restarts.
                            g_ConnectDevice.DeviceName = null;
                            g_ConnectDevice.DeviceMacAddress = null;
                            if (g_ValraRenHelper != null)
                                g_ValraRenHelper.Stop();
                            g_ValraRenHelper = null;
                            g_ROGSocketHelper = null;
                            g_ROGSocketHelper = new ROGSocketHelper();

                            // The existing DispatcherDelegate is reused, so events still reach the
                            // socket status handler.
                            g_ROGSocketHelper.Start(UseNetworkType, DispatcherDelegate);
                            // Reports status 2, the same value written to ConnectStatus above.
                            InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 2);
                        }
                    }
                    else
                    {
                        // Any other sync code is forwarded to the client helper with lParam; with
                        // no client connected it is ignored.
                        if(g_ValraRenHelper != null)
                            g_ValraRenHelper.SyncROGFunc(_asyncfunc, lParam);
                    }
                    Logger.log_info(msg.ToString() + " : " + _asyncfunc.ToString() + " - " + lParam.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                    handled = true;
                }
                else if (msg == WmAPI.WM_CLOSE)
                {
                    // Releases the helpers but leaves handled false, so the window still closes
                    // normally.
                    Window_Closing();
                }
                else if (msg == WM_WTSSESSION_CHANGE)
                {
                    // Needs the WTSRegisterSessionNotification call in
                    // MainWindow_SourceInitialized. On a console disconnect the client is told to
                    // disconnect, but the window is not closed in this branch.
                    if (((Int32)wParam) == WTS_CONSOLE_DISCONNECT)
                    {
                        IsCloseByDesktopUI = true;
                        if (g_ValraRenHelper != null)
                            g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.DISCONNECTED, DATATYPE.WITHOUTDATA, null));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.log_info(ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// hot key message trigger CollectionNotifyEventTimer_Tick
        /// </summary>
        /// <param name="sender">callback function sender</param>
        /// <param name="e">event info</param>
        private void FanOverboostHotKeyEventTimer_Tick(object sender, EventArgs e)
        {
            // Stopped on each tick. The value sent is read from the registry when the tick fires,
            // not when the key was pressed; with no client the press is dropped.
            FanOverboostHotKeyEventTimer.Stop();
            if (g_ValraRenHelper != null)
                g_ValraRenHelper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.FANOVERBOOST, DATATYPE.INTEGER, ROGRegSetting.FanOverBoostFullStatus));
        }
        
        /// <summary>
        /// Dispatcher delegate function for connect notify.
        /// </summary>
        /// <param name="connectstatus">network connection status.</param>
        /// <param name="connectresult">value or parameter.</param>
        private void Dispatcher_Function(ConnectStatus connectstatus, object connectresult)
        {
            // Subscribed to the network helper's ConnectionStatusEvent. Invoke is synchronous, so
            // the helper's calling thread waits until the status handler finishes on the UI
            // thread.
            Dispatcher.Invoke(DispatcherDelegate, connectstatus, connectresult);
        }

        /// <summary>
        /// ROGSockethelper delegate function execute ROG gaming center network helper network status.
        /// </summary>
        /// <param name="connectstatus">network connection status.</param>
        /// <param name="connectresult">value or parameter.</param>
        private void ROGSocketHelper_ConnectionStatusEvent(ConnectStatus connectstatus, object connectresult)
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            String ReportString = connectstatus.ToString() + " - ";
            // Most cases write the registry ConnectStatus and report the same value with
            // CONNECTINGSTATUS: 1 on failure or disconnect, 2 when a request was refused, 3 for an
            // untrusted client, 4 for a trusted one.
            switch (connectstatus)
            {
                case ConnectStatus.ConnectionRequestedResult:
                    // Sets 2 without reporting it.
                    ROGRegSetting.ConnectStatus = 2;
                    break;
                case ConnectStatus.ComfirmConnectionRequested:
                    ReportString = ReportString + "Request Device Name - " + g_ROGSocketHelper.DeviceName;
                    ReportString = ReportString + " - Request Device id - " + g_ROGSocketHelper.DeviceMacAddress;
                    // The requester's address and name are saved to the registry before the
                    // decision, whether or not the connection is allowed.
                    ROGRegSetting.MacAddress = g_ROGSocketHelper.DeviceMacAddress;
                    ROGRegSetting.DeviceName = g_ROGSocketHelper.DeviceName;

                    // connectresult must be a bool here. An allowed request is reported with the
                    // sync message as CONNECTREQUEST; a refused one is answered with
                    // SetConnectionRequest(2, true).
                    bool _isAllowConnection = (bool)connectresult;
                    if (_isAllowConnection)
                    {
                        InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTREQUEST, 0);
                    }
                    else
                    {
                        g_ROGSocketHelper.SetConnectionRequest(2, true);
                        ROGRegSetting.ConnectStatus = 2;
                    }
                   
                    break;

                case ConnectStatus._UNABLEINITIALIZATION:
                    // The socket helper could not start, so status 1 is reported and the window
                    // closes.
                    ROGRegSetting.ConnectStatus = 1;
                    InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 1);
                    Close();
                    break;

                case ConnectStatus.ConnectedStatusChange:
                    break;

                case ConnectStatus.ListenerClientConnecting:
                    // The listener's WinRT AsyncStatus is only logged.
                    Windows.Foundation.AsyncStatus _asyncstatus = (Windows.Foundation.AsyncStatus)connectresult;
                    ReportString += _asyncstatus.ToString();
                    break;

                case ConnectStatus.ConnectedClient:
                    // A result that is not a StreamSocket gives null, and then no new helper is
                    // created.
                    Windows.Networking.Sockets.StreamSocket g_TCPSocket = connectresult as Windows.Networking.Sockets.StreamSocket;
                    /*
                    * init ROG Gaming Center preferences.
                    */
                    if (g_TCPSocket != null)
                    {
                        // The helper gets the pipe made by the worker and the connected socket;
                        // its status events come back to this method through Dispatcher_Function.
                        g_ValraRenHelper = new ValraRenNetworkHelper(g_SyteZoInformationPipe, g_TCPSocket);
                        g_ValraRenHelper.SetSyncFuncMessge = MSG_SYNC_FUNC_MESSAGE;
                        g_ValraRenHelper.ConnectionStatusEvent += new ConnecteionStatusDelegate(Dispatcher_Function);
                        // Message registration happens only now, so the profile, hotkey and power
                        // branches of WndProc start working after the first client connects.
                        RegisterForNotifications();

                        if (ValraRenProcess != null)
                        {
                            // From now on, the desktop application exiting no longer triggers a
                            // disconnect through P_Exited.
                            ValraRenProcess.EnableRaisingEvents = false;
                            ValraRenProcess.Exited -= P_Exited;
                        }

                        if (CollectionNotifyEventTimer != null)
                            CollectionNotifyEventTimer.Start();
                    }

                    if (g_ValraRenHelper != null)
                    {
                        // A trusted device gets status 4 and is saved to the trust list if it is
                        // not stored yet; any other device gets status 3.
                        if (g_ROGSocketHelper.IsTrustDevice)
                        {
                            ROGRegSetting.ConnectStatus = 4;
                            InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 4);

                            if (!g_ROGSocketHelper.IsExistDevice)
                                g_ROGSocketHelper.SaveTheDeviceAsTrustDevice();
                        }
                        else
                        {
                            ROGRegSetting.ConnectStatus = 3;
                            InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 3);
                        }
                        ReportString += "Initialization ValraRenNeworkHelper is successful.";
                        ReportString += " - Is TrustDeivce : " + g_ROGSocketHelper.IsTrustDevice.ToString();
                    }
                    else
                    {
                        // Without a helper the connection cannot be used: status 1 is reported and
                        // the window closes.
                        ROGRegSetting.ConnectStatus = 1;
                        InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 1);
                        Close();
                        ReportString += "Initialization ValraRenNeworkHelper is fail.";
                    }

                    break;
               
                case ConnectStatus.DisconnectClient:
                    ROGRegSetting.ConnectStatus = 1;
                    // IsCloseByDesktopUI is set by the CONTROLANDROIDSERVICE request and by a
                    // console disconnect; in those cases the status 1 report is skipped, but the
                    // window still closes.
                    if (!IsCloseByDesktopUI)
                        InitializationHelper.AsyncROGGaminCenterStatus(MSG_SYNC_FUNC_MESSAGE, ROGSYNCFUNC.CONNECTINGSTATUS, 1);
                    Close();
                    Logger.log_info(ReportString + " Close Andriod Service ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                    break;

                case ConnectStatus.AdvertisementPublisherStatusChange:
                    break;

               

                default:
                    break;
            }
            Logger.log_info("End - " + ReportString, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
    }
}
