/*
 * Runs as a Windows service that applies CPU and GPU tuning modes and reacts to power, device,
 * custom-command and file-change events. OnStart loads a tuning configuration into
 * g_OverclockClass, registers control and device notifications, and creates three one-shot timers.
 * BehaviorStatusTimer is the hub: its first firing creates the named-pipe helper, whose
 * XTUServiceStartEvent callback finishes tuning setup, and later firings re-evaluate locked or
 * unlocked mode. Commands reach OverClockCommandProcude, which maps each to a TurboGearMode,
 * applies it, and stores it as KeepMode or shows a restart notice. State shared across handlers:
 * IsLockedMode, g_IsResetToDefault, IsDisplayRestartMessage and the CurrentMode/KeepMode pair.
 */
using BriveriaWin32API;
using BriveriaWin32API.FirewallHelper;
using PriraVan.SyteZoLibrary;
using PriraVan.FentaLio;
using PriveTo;
using TelvoTro;
using TelvoTro.ROGRegistry;
using DorraBex.Pipe.MonitorInformation;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Timers;

namespace DorraBex
{
    /// <summary>
    /// Besides the ServiceBase overrides, the class installs its own handler through
    /// RegisterServiceCtrlHandlerEx. Stop, shutdown, device, hardware-profile, power and
    /// user-defined control codes are then dispatched from ServiceControlHandler to CustomCommand,
    /// PowerEvent, OnPause, OnContinue and StopService.
    /// </summary>
    public class DorraBex : ServiceBase
    {

        #region ROGGamingService Service Instance
        // Prority CPU Tuning Class
        private VelvoZoBaseClass g_OverclockClass = null;

        // Mode Tools Instance
        private TurboGearModeClass g_TurboGearModeClass = null;

        // Define Culture
        private CultureInfo g_EnglishCulture = new CultureInfo("en-US");

        // ROG Tutbo Gear Mode Message Path
        private string ServicePath = string.Empty;

        // ValraRen.exe Data Path
        private string ConfigureFiled;

        // Delay Recovery Setting Timer
        private System.Timers.Timer WaitingWriteFileEvent = null;

        // Define the flag to specify whether the user is entering Locked Mode.
        private bool IsLockedMode;

        /// <summary>
        /// Set from the manual configuration check in XTUServiceStartEvent, and also set to true
        /// whenever OverClockCommandProcude shows the OverclockConfigureFile restart notice. While
        /// true, the PowerBroadcastFinished custom command cancels the pending timer without
        /// re-evaluating lock state. Only XTUServiceStartEvent can set it back to false, by
        /// assigning the check result.
        /// </summary>
        private bool g_IsResetToDefault;

        /// <summary>
        /// Filled once in OnStart from the registry. While true, the restart notices after a mode
        /// change are suppressed, and each not-first-use elapse of BehaviorStatusTimer marks tuning
        /// as finished in the registry.
        /// </summary>
        private bool IsInstallRuning;

        // Will be true when system is going to shutdown.
        private bool g_IsShutdown = false;

        /// <summary>
        /// Define a flag to indicate that the user has not used GPUTweak.exe manually before. 
        /// If the user switches back to standard mode first, it can avoid changing the fan speed due to some settings setting by the adapter
        /// </summary>
        private bool IsEnableGPUOC = false;

        // Service startup delay timer
        private System.Timers.Timer BehaviorStatusTimer = null;

        // Has shown TurboGear Restart Message
        private bool IsDisplayRestartMessage;

        // Receive WM_POWERBROADCAST to restore timer
        private System.Timers.Timer RestoreStatustimer = null;

        // Instance of CMD Stream Reder
        private AsynchronousNamedPipeHelper asynchronousPipeHelper = null;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Created and enabled in InitializeComponent. XTUServiceStartEvent gives it a path and
        /// filter only when GPU tuning is supported. Each change it reports restarts the
        /// WaitingWriteFileEvent debounce.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher1;

        /// <summary>
        /// Read once in OnStart. Besides turning the logger on, it also gates the aging result file
        /// that OverClockCommandProcude writes after a user mode change.
        /// </summary>
        private bool IsEnableFactoryLog;

        private bool IsEnableNormalLog;
        #endregion
       
        #region ROGGamingService  Service Device Register and Event
        // Register Param
        // Device Notify Handle
        private IntPtr deviceEventHandle = IntPtr.Zero;

        // Register PowerSrc
        private IntPtr hPowerSrc = IntPtr.Zero;

        // deviceEventHandle  callback function
        private Advapi32.ServiceControlHandlerEx myCallback = null;
        #endregion
        #region ValraRen Service Start
        /// <summary>
        /// ROG Gaming Center Service Instance
        /// </summary>
        /// <param name="args"></param>
        public DorraBex(string[] args)
        {
            // Initial Service Attribite
            InitializeComponent();
        }
        /// <summary>
        /// ROG Gaming Center Service Start
        /// Prepare RegisterServiceCtrlHandlerEx
        /// Device Notify Event (GPU)
        /// ACDC Event (notebook)
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            // Passing "" returns the folder of the running executable, or null if the lookup
            // throws. ServicePath is later the log root, the working directory for the helper
            // executables, and the folder that TurboGearMessage.exe is launched from in the user
            // session.
            ServicePath = GetROGServiceExePath("");    // Get ROG Service Exe Path

            // ValraRen data path
            ConfigureFiled = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\BRIVERIA\\ValraRen\\Data";


            // Both flags come from the registry, and logging is set up only if at least one of
            // them is set.
            IsEnableNormalLog = ROGRegSetting.IsEnableNormalLog();
            IsEnableFactoryLog = ROGRegSetting.IsEnableAgingLog();

            //Log 20190128 debug message
            if (IsEnableNormalLog || IsEnableFactoryLog)
            {
                // The log name carries the start time as two-digit hour, minute and second. For
                // example, a start at 9:05:07 gives "ROGGamingServiceLog_090507" in the "Log"
                // folder under ServicePath.
                Logger.init("ROGGamingServiceLog_" + string.Format("{0:00}{1:00}{2:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second), ServicePath + "\\Log");
                Logger.enable(-1);
            }

            // Created before any handler can run. The later mode methods dereference
            // g_TurboGearModeClass without a null check.
            g_TurboGearModeClass = new TurboGearModeClass();
            // bRetValue is whether the registry read worked, and IsInstallRuning is the value it
            // read; both are logged. bRetValue alone later decides whether GPU hardware
            // information is collected at the end of OnStart.
            bool bRetValue = ROGRegSetting.IsInstallRuning(ref IsInstallRuning);
            Logger.log_info("IsInstallRuning : " + bRetValue.ToString() + IsInstallRuning.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            // Initial all Tuning Library
            bool IsFirstUsed = ROGRegSetting.HasBeenUsed;
            // InitialConfigureFile leaves g_OverclockClass non-null only when the configuration
            // loaded. Every later null check on that field therefore means "no usable
            // configuration".
            if (InitialConfigureFile())
            {
                // Copies the loaded capabilities to the registry, so readers of ROGRegSetting see
                // the same mode count, overclock type and XMP frequency as this object.
                ROGRegSetting.SetSupportTurboGearMode(g_OverclockClass.SupportTurboGearMode);
                ROGRegSetting.SetSupportOverClockType(g_OverclockClass.OverClockType);
                ROGRegSetting.XMPFrequencyFromRegsitry = g_OverclockClass.XMPFrequencyByConfig;

                // Cached in memory so that the EnableGPUOC command initializes GPU tuning only
                // once per process.
                IsEnableGPUOC = ROGRegSetting.EnableGPUOC;
                // Regsiter Device Notify and ACDC Event
                if (!IsFirstUsed)
                {
                    // When the product has been used before, the handler and the power-source
                    // notification are registered right away. On first use this waits until
                    // XTUServiceStartEvent runs after the pipe helper has started.
                    RegisterDeviceNotification(true);
                }
            }

            else
            {
                // On configuration failure only the control handler and device notification are
                // registered (IsSupportOC false), so no AC/DC power-source setting events arrive.
                RegisterDeviceNotification(false);
            }

            // A 500 ms one-shot debounce. fileSystemWatcher1_Changed restarts it on every change,
            // so a burst of writes leads to one GPUTweakConfigFileEvent call 500 ms after the last
            // write.
            WaitingWriteFileEvent = new System.Timers.Timer();
            WaitingWriteFileEvent.AutoReset = false;
            WaitingWriteFileEvent.Interval = 500;
            WaitingWriteFileEvent.Elapsed += WaitingWriteFileEvent_Elapsed;

            // A one-shot 500 ms delay after a resume power event, before timer_Elapsed checks the
            // state after resume.
            RestoreStatustimer = new System.Timers.Timer();
            RestoreStatustimer.AutoReset = false;
            RestoreStatustimer.Interval = 500;
            RestoreStatustimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);

            // A one-shot timer whose interval callers change: 2000 ms after dock arrival, 1000 ms
            // on an AC/DC change, 100 ms after resume. A later Start that does not set the
            // interval reuses whatever value was set last.
            BehaviorStatusTimer = new System.Timers.Timer();
            BehaviorStatusTimer.AutoReset = false;
            BehaviorStatusTimer.Interval = 1000;
            BehaviorStatusTimer.Elapsed += BehaviorStatusTimer_Elapsed;
            // This is read again after InitialConfigureFile and the registrations, so it can
            // differ from IsFirstUsed, which was captured before them.
            Logger.log_info("HasBeenUsed : " + ROGRegSetting.HasBeenUsed.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            if (IsFirstUsed)
            {
                // On first use the timer starts here, and its elapse creates the pipe helper.
                // Otherwise OnStart starts nothing; the helper appears only once an event starts
                // the timer, such as IDEAGeneralControlRequired while the helper is still null.
                BehaviorStatusTimer.Start();
            }

            if (bRetValue)
            {
                // GPU hardware information is collected here only when the install-running
                // registry read succeeded.
                SyteZoBaseClass.OnlyGetGPUHardwareInformation();
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }

        private void WaitingWriteFileEvent_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger

            WaitingWriteFileEvent.Stop();
            // The field is null if configuration failed or StopService has already run. The check
            // keeps a late debounce firing from throwing.
            if (g_OverclockClass != null)
            {
                g_OverclockClass.GPUTweakConfigFileEvent();
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }

        private void fileSystemWatcher1_Changed(object sender, FileSystemEventArgs e)
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            // Events can arrive before OnStart has created the timer. Stop followed by Start
            // restarts the 500 ms countdown instead of letting an earlier pending one fire.
            if (WaitingWriteFileEvent != null)
            {
                WaitingWriteFileEvent.Stop();
                WaitingWriteFileEvent.Start();
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }

        protected override void OnShutdown()
        {
            // Set before anything else, so an OverClockCommandProcude call that arrives during
            // shutdown returns without applying a mode.
            g_IsShutdown = true;

            Logger.log_info("Being - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            // The shutdown work is shared with the stop and shutdown control codes that
            // ServiceControlHandler handles.
            StopService();
            base.OnShutdown();
            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        #endregion

        #region ValraRen Service Stop and Custom Command
        /// <summary>
        /// Imlemented Stop Service Reource
        /// </summary>
        private void StopService()
        {
            Logger.log_info("Being - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            // The pipe helper holds the same tuning object through g_VelvoZoClass. It is closed
            // before that object is uninitialized.
            if (asynchronousPipeHelper != null)
            {
                asynchronousPipeHelper.Close();
            }

            if (g_OverclockClass != null)
            {
                g_OverclockClass.UnInitialOverclockHelper();
            }

            // Both fields are set to null so that timers and handlers firing afterwards skip their
            // tuning work through their null checks.
            g_OverclockClass = null;
            asynchronousPipeHelper = null;

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            // The logger is closed last. Only OnStart initializes it again.
            Logger.disable(4);
            Logger.close();
        }

        /// <summary>
        /// ValraRen Service Control
        /// </summary>
        /// <param name="Command"></param>
        protected void CustomCommand(int Command)
        {
            // Receives the user-defined control codes that ServiceControlHandler forwards. The
            // format prints the code in hex, so command 133 is logged as "0x85".
            Logger.log_info(string.Format("Begin - Command : 0x{0:X} ", Command), this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            // The branches are tested in order. A code that matches none of the named commands
            // reaches OverClockCommandProcude only if a tuning object exists and it reports no
            // pending restart.
            if (Command == (int)ROGDeviceActiveInformation.ROGDockDeviceArrival)
            {
                BehaviorStatusTimer.Stop();
                // Each dock arrival restarts the countdown, so arrivals less than 2 s apart push
                // the lock/unlock evaluation back. The 2000 ms interval stays for later starts
                // that do not set their own.
                BehaviorStatusTimer.Interval = 2000;// Wait 2 seconds to detect whether it will lock or unlock the mode
                BehaviorStatusTimer.Start();
                Logger.log_info("BehaviorStatusTimer ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
                Logger.log_info("Docking Event From Window Message", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            else if (Command == (int)PowerBroadcastStatusInformation.PowerBroadcastFinished)
            {
                // Acts only while an evaluation is pending. It cancels the timer and runs the same
                // lock or unlock evaluation at once, unless a reset-to-default restart notice is
                // outstanding.
                if (BehaviorStatusTimer.Enabled == true)
                {
                    BehaviorStatusTimer.Stop();
                    if (!g_IsResetToDefault)
                    {
                        if (IsLockedMode)
                        {
                            LockedModeOnStandard();
                        }

                        else
                        {
                            UnLockEventSwitchMode();
                        }
                    }

                    Logger.log_info("BehaviorStatusTimer ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
                }

                Logger.log_info("Tuning TurboGear Mode By Current Environment ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            else if (Command == (int)ROGDeviceActiveInformation.IDEAGeneralControlRequired)// Delay
            {
                // Starts the timer only while no pipe helper exists, so its elapse takes the
                // first-use branch and creates one.
                if (asynchronousPipeHelper == null)
                {
                    BehaviorStatusTimer.Start();
                }
            }
            // Authorize ROGGCAndroidService.exe to connect the internet
            else if (Command == (int)CharmRequiredInformation.CharmAuthorizeAndroidServiceToFirewall)
            {
                // An empty stored path skips the branch. Otherwise any existing rule with this
                // name is removed before it is added again. The path is written back on success
                // and cleared on failure, so the stored value records whether the rule was added.
                string ServicePackageName = RelayCommandHelper.ELVAVELAndroidServiceFirewallPath;
                Logger.log_info(" GCPackagePath - " + ServicePackageName, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                if (!string.IsNullOrEmpty(ServicePackageName))
                {
                    FirewallLibrary.RemoveAuthorizeApplicationForAllUser("ROGGCAndroidService");
                    if (FirewallLibrary.AddAuthorizeApplicationForAllUser("ROGGCAndroidService", ServicePackageName))
                    {
                        RelayCommandHelper.ELVAVELAndroidServiceFirewallPath = ServicePackageName;
                    }

                    else
                    {
                        RelayCommandHelper.ELVAVELAndroidServiceFirewallPath = string.Empty;
                    }
                }
            }
            #region Priority CPU Tuning Event Handler
            else if (Command == (int)CharmRequiredInformation.CharmTurboGearModeIdea)
            {
                // OverClockCommandProcude maps ROGTurboGearIdea to Standard with a restart, and
                // treats it as a user change, so Standard also becomes KeepMode.
                OverClockCommandProcude((int)ROGDeviceActiveInformation.ROGTurboGearIdea, true);
            }

            else if (Command == (int)PowerBroadcastStatusInformation.PowerBroadcastResumptionFromSleepFinished)
            {
                if (g_OverclockClass != null)
                {
                    // After resume from sleep has finished, the tuning object is restarted
                    // whenever one exists, without checking RestartRequired.
                    g_OverclockClass.Restart();
                }
            }

            else if (g_OverclockClass != null && !g_OverclockClass.RestartRequired)
            {
                // Event and Mode Setting
                // Priority CPU Tuning Mode
                // User Manual Switch Mode Event
                OverClockCommandProcude(Command, true);
            }
            #endregion
            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        /// <summary>
        /// Handle Power Information
        /// When Screen Awake, we need to check the settings again.
        /// </summary>
        /// <param name="powerStatus"></param>
        private void PowerEvent(PowerBroadcastStatus powerStatus)
        {
            // Called only from the power branch of ServiceControlHandler, which passes the
            // PowerBroadcastStatus it mapped from the event type.
            Logger.log_trace("Beging - PowerBroadcastStatus : " + powerStatus.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            if ((powerStatus == PowerBroadcastStatus.ResumeAutomatic)
                || (powerStatus == PowerBroadcastStatus.ResumeSuspend)
                || (powerStatus == PowerBroadcastStatus.ResumeCritical))
            {
                // Any of the three resume statuses restarts the 500 ms timer. A resume that
                // reports several of them in a row therefore produces a single timer_Elapsed.
                RestoreStatustimer.Stop();
                RestoreStatustimer.Start();
            }

            else if (powerStatus == PowerBroadcastStatus.PowerStatusChange)
            {
                if (g_OverclockClass != null)
                {
                    // An AC/DC source change matters only after tuning is initialized. The
                    // interval is reset to 1000 ms, replacing a 2000 or 100 left by other paths.
                    if (g_OverclockClass.IsInitialization)
                    {
                        BehaviorStatusTimer.Stop();
                        BehaviorStatusTimer.Interval = 1000;
                        BehaviorStatusTimer.Start();
                    }
                }
            }

            Logger.log_trace("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        #endregion

        #region CPU Priority Service Control
        /// <summary>
        /// Initial BRIVERIA Overclock Service
        /// </summary>
        private void XTUServiceStartEvent()
        {
            // Runs as the XTUServiceStartEvent callback that BehaviorStatusTimer_Elapsed assigns
            // to the pipe helper. It is the second stage of setup after the configuration loaded
            // in OnStart.
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            if (g_OverclockClass != null)
            {
                // Nothing below runs unless InitialOverclockHelper succeeds: no mode check, no
                // timer start, no notification registration.
                if (g_OverclockClass.InitialOverclockHelper())
                {
                    Logger.log_info("InitialTuning", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                    // Shares this tuning object with the pipe helper.
                    asynchronousPipeHelper.g_VelvoZoClass = g_OverclockClass;
                    try
                    {
                        // The mode count is taken from the loaded configuration, and CheckStatus
                        // runs before KeepMode and CurrentMode are read, as in the lock and unlock
                        // methods.
                        g_TurboGearModeClass.ModeCount = g_OverclockClass.SupportTurboGearMode;
                        g_TurboGearModeClass.CheckStatus();
                        Logger.log_info("Check Support Mode ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                        // Define how to switch between drivers and applications for V1/V2
                        if (g_OverclockClass.SupportTurboGearMode == 2 || g_OverclockClass.SupportTurboGearMode == 4)
                        {
                            // With 2 or 4 supported modes and a Manual KeepMode, the manual
                            // configuration for the current mode is checked. A true result puts
                            // both KeepMode and CurrentMode back to Extreme and sets
                            // g_IsResetToDefault.
                            if (g_TurboGearModeClass.KeepMode == TurboGearMode.Manual)
                            {
                                Logger.log_info("Real Turbo Mode - " + g_TurboGearModeClass.CurrentMode, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                                g_IsResetToDefault = g_OverclockClass.CheckManualCofnigureFile((int)g_TurboGearModeClass.CurrentMode);
                                if (g_IsResetToDefault)
                                {
                                    g_TurboGearModeClass.KeepMode = TurboGearMode.Extreme;
                                    g_TurboGearModeClass.CurrentMode = TurboGearMode.Extreme;
                                }
                                Logger.log_info("CheckManualCofnigureFile - " + g_IsResetToDefault.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                                // The backup is copied back over the manual XML only on a reset.
                                // It is deleted in both cases.
                                IsMatchBackupFile(g_IsResetToDefault);
                            }
                        }

                        if (g_OverclockClass.SupportTurboGearMode >= 3)
                        {
                            // Example: with SupportTurboGearMode 4 and OverClockType 2,
                            // TurboGearMessage.exe is started through Process.Start in the
                            // service's own context. TurboGearMessageStatus instead starts it in
                            // the console user's session.
                            if (g_OverclockClass.OverClockType != 3)
                            {
                                RuningTurboGearMessageWindows();
                            }

                        }

                        if (BehaviorStatusTimer != null)
                        {
                            // The pipe helper already exists at this point, so this elapse takes
                            // the not-first-use branch and applies locked or unlocked mode.
                            BehaviorStatusTimer.Start();
                        }
                        // After XTU mut - Register Device Notify and ACDC Event
                        RegisterDeviceNotification(true);

                        if (g_OverclockClass.SupportGPUTuning)
                        {
                            // The watcher gets a path and filter only for GPU tuning, and only
                            // LastWrite changes are reported.
                            fileSystemWatcher1.Filter = ASUSGPUTweakClass.DEFAULT_CONFIGFILE_FILE;// Set GPUTweak Filter
                            fileSystemWatcher1.Path = ASUSGPUTweakClass.DEFAULT_CONFIGFILE_PATH; // Set GPUTweak Path
                            fileSystemWatcher1.NotifyFilter = NotifyFilters.LastWrite;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and swallowed. The timer start and the
                        // notification registration come before the watcher setup, so a throw
                        // while setting the watcher path leaves them done.
                        Logger.log_info(ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        /// <summary>
        /// Check Backup File and Delete Configure File
        /// </summary>
        /// <param name="IsResetToDefault"></param>
        private void IsMatchBackupFile(bool IsResetToDefault)
        {
            // The restore happens before the delete, so on a reset the backup content reaches
            // ROGTurboGearManual.xml before the backup file is removed.
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (IsResetToDefault)
                {
                    CopyBackupManualIsExist();
                }

                // The backup is removed whether or not a restore happened, so it only serves one
                // start.
                if (File.Exists(ConfigureFiled + "\\ROGTurboGearManual.backup"))
                {
                    File.Delete(ConfigureFiled + "\\ROGTurboGearManual.backup");
                }
            }
            catch (Exception ex)
            {
                Logger.log_info(ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Copy Backup file if Manualfile not exist
        /// </summary>
        private void CopyBackupManualIsExist()
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            try
            {
                // ConfigureFiled is set in OnStart, so it is empty only if this runs before
                // OnStart.
                if (!string.IsNullOrEmpty(ConfigureFiled))
                {
                    string BackupFilePath = ConfigureFiled + "\\ROGTurboGearManual.backup";
                    if (File.Exists(BackupFilePath))
                    {
                        // Overwrite is true, so an existing ROGTurboGearManual.xml is replaced by
                        // the backup content.
                        File.Copy(BackupFilePath, ConfigureFiled + "\\ROGTurboGearManual.xml", true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.log_info(ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        #endregion

        #region CPU Priority Service Tools
        /// <summary>
        /// Initial File 
        /// </summary>
        /// <returns>Result</returns>
        private bool InitialConfigureFile()
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            bool bRetValue = false;
            // The tuning object is always an IntelOverclockClass, and LoadConfigureFile decides
            // whether the service has tuning support.
            g_OverclockClass = new IntelOverclockClass();
            if (g_OverclockClass != null)
            {
                bRetValue = g_OverclockClass.LoadConfigureFile();
            }

            if (!bRetValue)
            {
                // On a failed load the field is set back to null, which the rest of the class
                // reads as "tuning unavailable".
                g_OverclockClass = null;
            }

            Logger.log_info("End - " + bRetValue.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            return bRetValue;
        }
        /// <summary>
        /// Main Command Process Event
        /// </summary>
        /// <param name="command"></param>
        /// <param name="IsUserChangeMode"> The flag about the user changes mode </param>
        private void OverClockCommandProcude(int command, bool IsUserChangeMode)
        {
            // IsUserChangeMode is true for commands coming from CustomCommand and false for
            // internal re-evaluations from UnLockEventSwitchMode. It decides whether KeepMode is
            // updated.
            Logger.log_info(string.Format("Begin - command : 0x{0:X} IsUserChangeMode : {1} IsShutdown : {2}", command, IsUserChangeMode.ToString(), g_IsShutdown.ToString()), this.GetType().Name, MethodBase.GetCurrentMethod().Name); // Logger
            if (g_IsShutdown)
            {
                // Once shutdown has begun, no command is applied, including the EnableGPUOC and
                // GPUDataForGPUOCDriver cases.
                return;
            }

            bool IsEnableRestart = false;
            bool IsTraditionalMode = false;
            // 255 means "no mode to apply". EnableGPUOC, GPUDataForGPUOCDriver and unknown codes
            // leave it unchanged, so only their case body runs and the apply block is skipped.
            TurboGearMode TargetMode = (TurboGearMode)255;
            switch (command)
            {
                // The command names and target modes are crossed: the Idea command selects
                // Standard, and the Stnadard command selects Optimized. The pairs in this switch must
                // be kept as written.
                case (int)ROGDeviceActiveInformation.ROGTurboGearIdea:
                    TargetMode = TurboGearMode.Standard;
                    IsEnableRestart = true;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearStnadard:
                    TargetMode = TurboGearMode.Optimized;
                    IsEnableRestart = true;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearOptimized:
                    TargetMode = TurboGearMode.Extreme;
                    IsEnableRestart = true;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearMoodeManual:
                    TargetMode = TurboGearMode.Manual;
                    IsEnableRestart = true;
                    break;
                case (int)PowerBroadcastStatusInformation.PowerBroadcastEnterOrExitAcDc:
                    TargetMode = TurboGearMode.Standard;
                    IsEnableRestart = true;
                    break;
                // CharmTurboGearModeManual applies Default. That mode is never stored as
                // KeepMode, so it does not survive as the remembered profile.
                case (int)CharmRequiredInformation.CharmTurboGearModeManual:
                    TargetMode = TurboGearMode.Default;
                    break;
                case (int)ROGDeviceActiveInformation.RunningMode:
                    TargetMode = TurboGearMode.Standard;
                    IsEnableRestart = false;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearStnadardWithoutRestart:
                    TargetMode = TurboGearMode.Optimized;
                    IsEnableRestart = false;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearOptimizedWithoutRestart:
                    TargetMode = TurboGearMode.Extreme;
                    IsEnableRestart = false;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearMoodeManualWithoutRestart:
                    TargetMode = TurboGearMode.Manual;
                    IsEnableRestart = false;
                    break;
                case (int)ROGDeviceActiveInformation.ROGTurboGearOptimizedWithoutMessage:
                    TargetMode = TurboGearMode.Standard;
                    IsEnableRestart = false;
                    // Traditional mode matters only in the user-change path, where it suppresses
                    // the restart-required notice.
                    IsTraditionalMode = true;
                    break;
                // Notify to enabled GPUOC
                case (int)ROGDeviceActiveInformation.EnableGPUOC:
                    // Runs only once per process. The flag is stored in the registry and in
                    // memory, then the helper is initialized again, the device interface
                    // notification is registered again (replacing deviceEventHandle), and an
                    // evaluation is started.
                    if (!IsEnableGPUOC)
                    {
                        ROGRegSetting.EnableGPUOC = true;
                        IsEnableGPUOC = true;
                        if (g_OverclockClass != null)
                        {
                            g_OverclockClass.InitialOverclockHelper();
                            RegDeviceChangeEvent();
                            BehaviorStatusTimer.Start();
                        }
                    }

                    break;
                // Come from GPU Restor 
                // Come from Desktop VEN_PID change
                // Come from XTUService Start
                case (int)ROGDeviceActiveInformation.GPUDataForGPUOCDriver:
                    // Re-applies Manual with the second TuningMode argument set to true, and only
                    // while the applied mode is Manual. Otherwise the command does nothing.
                    if (g_OverclockClass != null && g_TurboGearModeClass != null && g_TurboGearModeClass.CurrentMode == TurboGearMode.Manual)
                    {
                        g_OverclockClass.TuningMode((int)TurboGearMode.Manual, true);
                    }

                    break;
            }

            // Relies on g_TurboGearModeClass, created in OnStart; this line runs for every
            // command, including ones with no target mode.
            Logger.log_info("Current Mode : " + g_TurboGearModeClass.CurrentMode.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);

            if (TargetMode != (TurboGearMode)255)
            {
                if (g_OverclockClass != null)
                {
                    // Success is not a return value; it is read afterwards from
                    // CPUTuningIsSuccessed.
                    g_OverclockClass.TuningMode((int)TargetMode, false);
                    // The aging result is written right after the tuning attempt, only for user
                    // changes and only while factory logging is on.
                    if ((IsEnableFactoryLog == true) && (IsUserChangeMode == true))
                    {
                        // Aging Tools Collect Mode change Result
                        AgingToolsResultFile((int)TargetMode);
                    }

                    if (g_OverclockClass.CPUTuningIsSuccessed)
                    {
                        // On success CurrentMode always follows the target. KeepMode follows only
                        // for user changes and never becomes Default. Example: the
                        // ROGTurboGearStnadard command from CustomCommand sets both to Optimized
                        // and then calls Restart.
                        g_TurboGearModeClass.CurrentMode = TargetMode;
                        if (IsUserChangeMode)
                        {
                            if (TargetMode != TurboGearMode.Default)
                            {
                                g_TurboGearModeClass.KeepMode = TargetMode;
                                // User switch tuning mode or get back to record mode
                                // Reboot system or notify user to restart system to complete the action
                                if (IsEnableRestart)
                                {
                                    Logger.log_info("End - Restart ", this.GetType().Name, MethodBase.GetCurrentMethod().Name); // Logger
                                    g_OverclockClass.Restart();
                                }

                                else
                                {
                                    // For a user change without a restart, a RestartRequired
                                    // result shows the OverclockConfigureFile notice and sets
                                    // g_IsResetToDefault. This is skipped in traditional mode and
                                    // while an install runs.
                                    if (g_OverclockClass.RestartRequired)
                                    {
                                        if (!(IsTraditionalMode))
                                        {
                                            if (!IsInstallRuning)
                                            {
                                                g_IsResetToDefault = true;
                                                TurboGearMessageStatus((int)RebootFlag.OverclockConfigureFile);
                                            }
                                        }
                                    }
                                }

                            }

                        }

                        else
                        {
                            // Driver switch mode For Safty
                            if (g_OverclockClass.RestartRequired)
                            {
                                // Internal switches show the same notice when a restart is
                                // required, but ignore the traditional-mode flag.
                                if (!IsInstallRuning)
                                {
                                    g_IsResetToDefault = true;
                                    TurboGearMessageStatus((int)RebootFlag.OverclockConfigureFile);
                                }

                            }

                        }

                    }

                    else
                    {
                        // Re-Activation  To Retuning Error
                        if (ROGRegSetting.ReInitialXTUService == 0)
                        {
                            // On the first failure (counter 0) this enables logging, sets the
                            // Customization reboot flag, sets the counter to 1, stops the
                            // XTU3SERVICE service and launches the restarter. A later failure with
                            // the counter still at 1 only shows the DriverMessage notice.
                            // ServiceControlHandler sets the counter back to 0 on a hardware
                            // profile change.
                            ROGRegSetting.EnableNormalLog();// Enable Normal Log for Debug
                            ROGRegSetting.SetRebootFlag((int)RebootFlag.Customization);
                            ROGRegSetting.ReInitialXTUService = 1;
                            StopXTUService();
                            RestartROGGaminCenterService();
                        }

                        else
                        {
                            // Notify Retry Message
                            TurboGearMessageStatus((int)RebootFlag.DriverMessage);
                        }

                    }

                }

            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        /// <summary>
        /// Initial Service Device Notification Or Detect Some Behavior Status
        /// WQHL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BehaviorStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first, because the methods called below can start it again, for example
            // through the EnableGPUOC command path.
            BehaviorStatusTimer.Stop();
            Logger.log_info("Begin - g_IsResetToDefault : " + g_IsResetToDefault.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // First use - Start to initial all BRIVERIA Overclock Service
            if (asynchronousPipeHelper == null)
            {
                // The callback is assigned before StartReceiveRequired, so the start event has a
                // handler from the moment the helper starts receiving.
                asynchronousPipeHelper = new AsynchronousNamedPipeHelper();
                asynchronousPipeHelper.XTUServiceStartEvent = XTUServiceStartEvent;
                asynchronousPipeHelper.StartReceiveRequired();
                // GPU hardware information is collected only when the relay holds none yet.
                if (string.IsNullOrEmpty(RelayCommandHelper.GPUHardwareInformation))
                {
                    SyteZoBaseClass.OnlyGetGPUHardwareInformation();
                }
            }
            // not first use
            else
            {
                // A helper that already exists, even one that was closed by a device event, leads
                // here. The lock flag chooses between keeping the temporary standard mode and
                // restoring the remembered one.
                if (IsLockedMode)
                {
                    LockedModeOnStandard();
                }

                else
                {
                    UnLockEventSwitchMode();
                }


                if (IsInstallRuning)
                {
                    // IsInstallRuning is read only in OnStart, so while it is true every
                    // not-first-use evaluation marks tuning as finished again.
                    ROGRegSetting.SetTuningFinished();
                }

            }

            Logger.log_info("End - " + CanStop.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Implemented Unlock Event Switch Mode
        /// </summary>
        private void UnLockEventSwitchMode()
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            if (g_OverclockClass == null)
            {
                Logger.log_info("End - ROGTuning is null", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
                return;
            }

            // The target is the remembered KeepMode, read before CheckStatus refreshes the status.
            TurboGearMode TargetMode = g_TurboGearModeClass.KeepMode;
            Logger.log_info("GetTurboGearMode : " + TargetMode, this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            g_TurboGearModeClass.CheckStatus();
            // Cases on AC: applied mode Extreme or Manual with KeepMode Manual re-applies only GPU
            // manual; any other KeepMode re-applies Extreme without a restart. With other applied
            // modes, a Manual KeepMode enters lock, and anything else re-applies a non-manual
            // mode. Off AC, a Manual KeepMode enters lock and anything else applies Standard.
            if (g_TurboGearModeClass.IsACMode)
            {
                TurboGearMode TargetRealMode = g_TurboGearModeClass.CurrentMode;
                Logger.log_info("GetRealTurboGearMode : " + TargetRealMode, this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
                // On AC power with an Extreme or Manual mode already applied, a non-manual
                // profile is re-applied without a restart, and a manual profile re-applies only
                // the GPU part.
                if (TargetRealMode == TurboGearMode.Extreme
                    || TargetRealMode == TurboGearMode.Manual)
                {
                    if (TargetMode != TurboGearMode.Manual)
                    {
                        OverClockCommandProcude((int)ROGDeviceActiveInformation.ROGTurboGearOptimizedWithoutRestart, false);
                    }

                    else
                    {
                        if (g_OverclockClass != null)
                        {
                            // CurrentMode is marked Manual only when the GPU manual setting
                            // succeeds. A failure leaves it unchanged.
                            if (g_OverclockClass.SetGPUTuningMode((int)TurboGearMode.Manual))
                            {
                                g_TurboGearModeClass.CurrentMode = TurboGearMode.Manual;
                            }

                        }

                    }

                }

                else
                {
                    if (TargetMode == TurboGearMode.Manual)
                    {
                        // A Manual KeepMode is not applied here. The lock flag is set in memory
                        // and in the registry, then ManualTempStatus(true) applies the temporary
                        // standard mode. IsDisplayRestartMessage makes LockedModeOnStandard keep
                        // the lock later.
                        IsLockedMode = true;
                        ROGRegSetting.SetLockedModeFlag();
                        ManualTempStatus(IsLockedMode);
                        if (g_OverclockClass != null)
                        {
                            if (g_OverclockClass.IsForceRestart())
                            {
                                IsDisplayRestartMessage = true;
                                TurboGearMessageStatus((int)RebootFlag.SwitchStandardMode);
                            }

                        }

                    }

                    else
                    {
                        // Example with 3 or more modes on AC: an applied Optimized sends
                        // ROGTurboGearStnadardWithoutRestart, so Optimized is applied again
                        // without a restart. An applied Standard sends RunningMode, so Standard is
                        // applied. With fewer modes RunningMode is always sent.
                        int Command = (int)ROGDeviceActiveInformation.RunningMode;
                        if (g_OverclockClass.SupportTurboGearMode >= 3)
                        {
                            if (TargetRealMode != TurboGearMode.Standard)
                            {
                                Command = (int)ROGDeviceActiveInformation.ROGTurboGearStnadardWithoutRestart;
                            }

                        }
                        // Passed as a non-user change, so KeepMode keeps the remembered profile
                        // even though a different mode is applied.
                        OverClockCommandProcude(Command, false);
                    }

                }

            }

            else
            {
                // Currenet Mode Is Manual
                if (TargetMode == TurboGearMode.Manual)
                {
                    // This repeats the lock entry used on AC power: off AC, a Manual KeepMode is
                    // never applied directly.
                    IsLockedMode = true;
                    ROGRegSetting.SetLockedModeFlag();
                    ManualTempStatus(IsLockedMode);
                    if (g_OverclockClass != null)
                    {
                        if (g_OverclockClass.IsForceRestart())
                        {
                            IsDisplayRestartMessage = true;
                            TurboGearMessageStatus((int)RebootFlag.SwitchStandardMode);
                        }

                    }

                }

                else
                {
                    // Off AC every non-manual profile falls back to Standard, and KeepMode is kept
                    // because this is not a user change.
                    OverClockCommandProcude((int)ROGDeviceActiveInformation.RunningMode, false);
                }

            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        /// <summary>
        /// Implemented Lock Event Switch Mode
        /// </summary>
        private void LockedModeOnStandard()
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            if (g_OverclockClass == null)
            {
                Logger.log_info("End - ROGTuning is null", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
                return;
            }

            // The default is standard, and only AC power with an Extreme or Manual applied mode
            // unlocks. Driver mode (OverClockType 3), or a state where no restart notice is
            // pending, clears the lock immediately.
            bool IsStandardMode = true;// default
            // Example: on AC with Manual applied, OverClockType 2 and IsDisplayRestartMessage
            // false, the lock is cleared and ManualTempStatus(false) applies Manual. If
            // IsDisplayRestartMessage is true, the lock stays set, but ManualTempStatus(false)
            // still runs. Off AC it always calls ManualTempStatus(true).
            g_TurboGearModeClass.CheckStatus();
            if (g_TurboGearModeClass.IsACMode)
            {
                TurboGearMode CurrentMode = g_TurboGearModeClass.CurrentMode;
                if (CurrentMode == TurboGearMode.Extreme
                    || CurrentMode == TurboGearMode.Manual)
                {
                    IsStandardMode = false;
                    if (g_OverclockClass != null)
                    {
                        if ((g_OverclockClass.OverClockType == 3)// Driver mode Virtualization service
                            || (!IsDisplayRestartMessage))// Application mode and not need to reboot
                        {
                            IsLockedMode = false;
                            ROGRegSetting.ClearLockedModeFlag();
                        }

                    }

                }

            }
            ManualTempStatus(IsStandardMode);
            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }

        /// <summary>
        /// Applies the temporary CPU mode and the GPU mode together. Standard sets the GPU mode
        /// before the notify control, and Manual sets the notify control before the GPU mode.
        /// </summary>
        public void ManualTempStatus(bool IsStandardMode)
        {
            Logger.log_info(string.Format("Begin - IsStandardMode : {0}", IsStandardMode.ToString()), this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            bool RelatedCPUTuningResult = false;
            bool RelatedGPUTuningResult = false;
            if (g_OverclockClass != null)
            {
                if (g_OverclockClass.SupportCPUTuning)
                {
                    RelatedCPUTuningResult = g_OverclockClass.SetCPUTemporaryManualMode(IsStandardMode);
                }

                if (g_OverclockClass.SupportGPUTuning)
                {
                    if (IsStandardMode)
                    {
                        RelatedGPUTuningResult = g_OverclockClass.SetGPUTuningMode((int)TurboGearMode.Standard);
                        g_OverclockClass.SetDNotifyControl((int)TurboGearMode.Standard);
                    }

                    else
                    {
                        g_OverclockClass.SetDNotifyControl((int)TurboGearMode.Manual);
                        RelatedGPUTuningResult = g_OverclockClass.SetGPUTuningMode((int)TurboGearMode.Manual);
                    }

                }

                // The CPU result decides, and the GPU result counts only when CPU tuning is
                // unsupported. Example: SupportCPUTuning false with the GPU call succeeding is a
                // success. SupportCPUTuning true with the CPU call failing is a failure even if
                // the GPU call succeeded.
                if (RelatedCPUTuningResult || (!g_OverclockClass.SupportCPUTuning && RelatedGPUTuningResult))//GPU-only project
                {
                    if (!g_OverclockClass.RestartRequired)
                    {
                        if (IsStandardMode)
                        {
                            g_TurboGearModeClass.CurrentMode = TurboGearMode.Standard;
                            if (g_OverclockClass != null)
                            {
                                // After a switch to Standard, a forced restart shows the
                                // SwitchStandardMode notice and records it in
                                // IsDisplayRestartMessage.
                                if (g_OverclockClass.IsForceRestart())
                                {
                                    IsDisplayRestartMessage = true;
                                    TurboGearMessageStatus((int)RebootFlag.SwitchStandardMode);
                                }

                            }

                        }

                        else
                        {
                            g_TurboGearModeClass.CurrentMode = TurboGearMode.Manual;

                            // A pending restart notice is replaced once by a Customization notice.
                            // Clearing the flag later lets LockedModeOnStandard clear the lock.
                            if (IsDisplayRestartMessage)
                            {
                                TurboGearMessageStatus((int)RebootFlag.Customization);
                                IsDisplayRestartMessage = false;
                            }

                        }

                    }

                    else
                    {
                        // Driver mode Virtualization service
                        TurboGearMessageStatus((int)RebootFlag.OverclockConfigureFile);
                    }

                }

                else
                {
                    // On failure CurrentMode is recorded as Standard and the DriverMessage notice
                    // is shown.
                    g_TurboGearModeClass.CurrentMode = TurboGearMode.Standard;
                    TurboGearMessageStatus((int)RebootFlag.DriverMessage);
                }

            }
            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
        }
        /// <summary>
        /// Running TurboGear Message
        /// </summary>
        public void RuningTurboGearMessageWindows()
        {
            // Starts the message program through the shell, hidden, from ServicePath in the
            // service's own session. Unlike TurboGearMessageStatus it writes no reboot flag first.
            Logger.log_info("Begin -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            try
            {
                Logger.log_info("Run Path : " + ServicePath, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                Process CapturePicturePro = new Process();
                CapturePicturePro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                CapturePicturePro.StartInfo.FileName = "TurboGearMessage.exe";
                CapturePicturePro.StartInfo.WorkingDirectory = ServicePath;
                CapturePicturePro.StartInfo.UseShellExecute = true;
                CapturePicturePro.Start();
            }
            catch (Exception ex)
            {
                Logger.log_info("Exception : " + ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            Logger.log_info("End -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Restart Message
        /// When System have been unlocked and it well display message            
        /// </summary>
        /// <param name="DialogType"></param>
        /// <returns></returns>
        public bool TurboGearMessageStatus(int DialogType)
        {
            // In driver mode (OverClockType 3) no notice is shown and no reboot flag is written,
            // but true is returned.
            if (g_OverclockClass.OverClockType == 3)
            {
                return true;
            }
            Logger.log_info("Being -  ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            bool bRetval = false;
            IntPtr ImpersonationToken = IntPtr.Zero;
            IntPtr UserTokenHandle = IntPtr.Zero;
            IntPtr pEnv = IntPtr.Zero;
            // Session 0 counts as failure, so nothing is launched while the active console session
            // is 0.
            uint SessionId = Kernel32.WTSGetActiveConsoleSessionId();
            Logger.log_info(string.Format("Session ID : {0}  Service Path : {1}", SessionId, ServicePath), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            if (SessionId > 0)
            {
                bRetval = true;
            }

            if (bRetval)
            {
                // Each step runs only if the previous one succeeded: query the session user's
                // token, duplicate it as a primary token, then build that user's environment
                // block. The cleanup below runs whatever step failed.
                bRetval = Wtsapi32.WTSQueryUserToken(SessionId, ref UserTokenHandle);
            }

            SECURITY_ATTRIBUTES security = new SECURITY_ATTRIBUTES();
            security.nLength = Marshal.SizeOf(security);

            if (bRetval)
            {
                bRetval = Advapi32.DuplicateTokenEx(UserTokenHandle
                    , ACCESS_MASK.MAXIMUM_ALLOWED
                    , ref security
                    , SECURITY_IMPERSONATION_LEVEL.SecurityIdentification
                    , TOKEN_TYPE.TokenPrimary
                    , ref ImpersonationToken);
            }

            if (bRetval)
            {
                bRetval = Userenv.CreateEnvironmentBlock(ref pEnv, ImpersonationToken, true);
            }

            SECURITY_ATTRIBUTES process_security = new SECURITY_ATTRIBUTES();
            process_security.nLength = Marshal.SizeOf(process_security);
            SECURITY_ATTRIBUTES thread_security = new SECURITY_ATTRIBUTES();
            thread_security.nLength = Marshal.SizeOf(thread_security);
            STARTUPINFO start_info = new STARTUPINFO();
            // Targets the interactive desktop, so the process is created on the session user's
            // desktop and not on the service desktop.
            start_info.lpDesktop = "WinSta0\\Default";
            start_info.dwFlags = 0x41u; // STARTF_USESHOWWINDOW | STARTF_FORCEONFEEDBACK
            start_info.wShowWindow = User32.SW_HIDE;
            start_info.cb = Marshal.SizeOf(start_info);
            if (bRetval)
            {
                // The reboot flag is written to the registry only when the whole token chain
                // succeeded, just before the launch.
                ROGRegSetting.SetRebootFlag(DialogType);
                PROCESS_INFORMATION proc_info = new PROCESS_INFORMATION();
                // CREATE_UNICODE_ENVIRONMENT matches the Unicode block that CreateEnvironmentBlock
                // produces. A null current directory makes the new process inherit the caller's.
                bRetval = Advapi32.CreateProcessAsUser(ImpersonationToken,
                    ServicePath + "\\TurboGearMessage.exe",
                    string.Empty,
                    ref process_security,
                    ref thread_security,
                    false,
                    CreateProcessFlags.CREATE_NEW_CONSOLE | CreateProcessFlags.NORMAL_PRIORITY_CLASS | CreateProcessFlags.CREATE_UNICODE_ENVIRONMENT,
                    pEnv,
                    null,
                    ref start_info,
                    ref proc_info);

                // The last Win32 error is logged whether or not the launch succeeded, so it is
                // meaningful only when bRetval is false.
                Logger.log_info("Error Result : " + Marshal.GetLastWin32Error(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            Advapi32.RevertToSelf();

            // Each handle is released only if it was obtained, so a chain that stopped early
            // closes just what it opened.
            if (UserTokenHandle != IntPtr.Zero)
            {
                Kernel32.CloseHandle(UserTokenHandle);
            }

            if (ImpersonationToken != IntPtr.Zero)
            {
                Kernel32.CloseHandle(ImpersonationToken);
            }

            if (pEnv != IntPtr.Zero)
            {
                Userenv.DestroyEnvironmentBlock(pEnv);
            }
            Logger.log_info("End - bRetVal : " + bRetval, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            return bRetval;
        }
        #endregion
        #region ValraRen Service Control

        /// <summary>
        /// Restart DorraBex.exe 
        /// </summary>
        public void RestartROGGaminCenterService()
        {
            // Launches ReROGGCServ.exe from ServicePath. It is used after StopXTUService in both
            // re-initialize paths.
            Logger.log_info("Begin -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            try
            {
                Process CapturePicturePro = new Process();
                CapturePicturePro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                CapturePicturePro.StartInfo.WorkingDirectory = ServicePath;
                CapturePicturePro.StartInfo.FileName = "ReROGGCServ.exe";
                CapturePicturePro.Start();
            }
            catch (Exception ex)
            {
                Logger.log_info("Exception : " + ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            Logger.log_info("End -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Listener Resume Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.log_trace("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Runs only after tuning is initialized. When SettingStatusAfterResume returns true,
            // the evaluation runs 100 ms later. The interval stays at 100 for later starts that do
            // not set one, such as those in ServiceControlHandler.
            RestoreStatustimer.Stop();
            if (g_OverclockClass != null && g_TurboGearModeClass != null && g_OverclockClass.IsInitialization)
            {
                if (g_TurboGearModeClass.SettingStatusAfterResume())
                {
                    BehaviorStatusTimer.Stop();
                    BehaviorStatusTimer.Interval = 100; // 0.1 second
                    BehaviorStatusTimer.Start();
                }

            }

            Logger.log_trace("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        #endregion

        #region ValraRen Service Aging Tools Methods
        /// <summary>
        /// Get current execute path
        /// </summary>
        /// <returns></returns>
        protected string GetROGServiceExePath(string subDirectory)
        {
            string DirectoryPath = null;
            try
            {
                // Module 0 is the main executable. Example: with the executable in folder D and
                // subDirectory "\\Sub", the result is "D\\Sub", created if missing. With "" it is
                // D itself.
                string directory = Path.GetDirectoryName(Process.GetCurrentProcess().Modules[0].FileName) + subDirectory;
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                DirectoryPath = directory;
            }
            catch (Exception)
            {
            }

            // Any exception while resolving or creating the folder gives null.
            return DirectoryPath;
        }
        #endregion

        #region ValraRen Service Aging Tools Implemented
        /// <summary>
        /// Record the result of setting mode
        /// </summary>
        /// <param name="m_SwitchMode"></param>
        private void AgingToolsResultFile(int m_SwitchMode)
        {
            Logger.log_info(string.Format("Begin - Switch Mode : {0} ", m_SwitchMode), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // record the result in driver
            string[] switchMode = new string[] { "UnKnow Mode", "Switch Standard ", "Switch Optimized ", "Switch Extreme " };

            // Pass or fail comes from the CPU tuning result only.
            bool IsSuccessed = g_OverclockClass.CPUTuningIsSuccessed;
            string logDirectory = ROGRegSetting.GetAgingToolsLogDirectory(string.Empty);
            Logger.log_info("Result File Directory : " + logDirectory, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Only modes up to Extreme are recorded, because switchMode has labels only for
            // indexes 0 to 3.
            if (!string.IsNullOrEmpty(logDirectory) && m_SwitchMode <= (int)TurboGearMode.Extreme)
            {
                try
                {
                    if (Directory.Exists(logDirectory))
                    {
                        string filePath = logDirectory + "\\result.txt";
                        Logger.log_info("Result File Path : " + filePath, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                        // OpenOrCreate puts the stream at offset 0, so each record is written from
                        // the start of an existing file instead of being appended.
                        FileStream aFile = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                        if (aFile != null)
                        {
                            StreamWriter aWriter = new StreamWriter(aFile);
                            if (IsSuccessed)
                            {
                                aWriter.WriteLine(switchMode[m_SwitchMode] + "PASS;");
                            }

                            else
                            {
                                aWriter.WriteLine(switchMode[m_SwitchMode] + "FAIL;");
                            }

                            // Closing the writer flushes the line before the file stream is
                            // closed.
                            aWriter.Close();
                            aFile.Close();
                        }

                    }

                }
                catch (Exception ex)
                {
                    Logger.log_info(ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            Logger.log_info("End -", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        #endregion

        #region ValraRen Service Register Service Handle Event
        /// <summary>
        /// Service Control Handle
        /// </summary>
        /// <param name="control"></param>
        /// <param name="eventType"></param>
        /// <param name="eventData"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private int ServiceControlHandler(int control, int eventType, IntPtr eventData, IntPtr context)//IntPtr
        {
            //Log 20190128 debug message         
            Logger.log_info("Being - Control : " + control.ToString() + "- Event type : " + eventType.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Stop and shutdown first unregister the device and power notifications and zero both
            // handles, then run StopService. The shutdown code then calls base.OnShutdown and the
            // stop code calls Stop.
            if ((control == (int)ROGCommandInformation.ServiceControlStop)
                || (control == (int)ROGCommandInformation.ServiceControlShutdown))
            {
                if (deviceEventHandle != IntPtr.Zero)
                {
                    BriveriaWin32API.User32.UnregisterDeviceNotification(deviceEventHandle);
                }
                deviceEventHandle = IntPtr.Zero;
                if (hPowerSrc != IntPtr.Zero)
                {
                    BriveriaWin32API.User32.UnregisterPowerSettingNotification(hPowerSrc);
                }
                hPowerSrc = IntPtr.Zero;
                StopService();
                if (control == (int)ROGCommandInformation.ServiceControlShutdown)
                {
                    base.OnShutdown();
                }
                if (control == (int)ROGCommandInformation.ServiceControlStop)
                {
                    Stop();
                }
            }

            else if (control == (int)ROGCommandInformation.ServiceControlDeviceEvent)
            {
                // Register notification for a specific device class.
                if (eventType == User32.DBT_DEVICEARRIVAL)
                {
                    // Distinguish the type of hardware that generated the message.
                    DEV_BROADCAST_HDR hdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_HDR));
                    // The common header is read first to check the device type before the full
                    // interface structure is read from the same pointer.
                    if (hdr.dbcc_devicetype == User32.DBT_DEVTYP_DEVICEINTERFACE)
                    {
                        DEV_BROADCAST_DEVICEINTERFACE devInfo = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_DEVICEINTERFACE));

                        // The name comes from a fixed char array. ToUpper makes the VEN_10DE match
                        // case-insensitive.
                        string dName = new string(devInfo.dbcc_name);
                        Logger.log_info("VEN ID : " + dName, this.GetType().Name, MethodBase.GetCurrentMethod().Name); // Logger
                        if (dName.ToUpper().Contains("VEN_10DE"))
                        {
                            // Step - GPU Detect
                            if (IsEnableGPUOC)
                            {
                                // An arriving matching device re-initializes GPU tuning only when
                                // GPU overclocking was enabled, tuning is configured and GPU
                                // tuning is supported, and then restarts an evaluation.
                                if (g_OverclockClass != null)
                                {
                                    if (g_OverclockClass.SupportGPUTuning)
                                    {
                                        // IOCTRL GPU-Device
                                        Logger.log_info("GPU  OC Library", this.GetType().Name, MethodBase.GetCurrentMethod().Name); // Logger
                                        g_OverclockClass.InitialOverclockHelper();
                                        BehaviorStatusTimer.Stop();
                                        BehaviorStatusTimer.Start();
                                    }

                                }
                            }
                        }
                        // The "B" format gives lowercase hex in braces, so the interface GUID that
                        // RegDeviceChangeEvent registers in uppercase matches the lowercase
                        // literal here.
                        Guid classGuid = new Guid(devInfo.dbcc_classguid);
                        string guidId = classGuid.ToString("B");
                        Logger.log_info("DBT_DEVICEARRIVAL Event interface - " + guidId, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                        // 1. Export - XTU Service install or uninstall
                        // 2. Disable - XTU Service stop or not
                        if (guidId == "{5b45201d-f2f2-4f3b-85bb-30ff1f953599}")
                        {
                            // The helper is closed but not set to null, so the restarted timer
                            // takes the not-first-use branch and re-evaluates lock state.
                            if (asynchronousPipeHelper != null)
                            {
                                asynchronousPipeHelper.Close();
                                BehaviorStatusTimer.Stop();
                                BehaviorStatusTimer.Start();
                            }

                        }
                    }
                }
                else if (eventType == User32.DBT_DEVICEREMOVECOMPLETE)
                {
                    DEV_BROADCAST_HDR hdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_HDR));
                    if (hdr.dbcc_devicetype == User32.DBT_DEVTYP_DEVICEINTERFACE)
                    {
                        DEV_BROADCAST_DEVICEINTERFACE devInfo = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                        Guid classGuid = new Guid(devInfo.dbcc_classguid);
                        string guidId = classGuid.ToString("B");
                        Logger.log_info("DBT_DEVICEREMOVECOMPLETE Event interface - " + guidId, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                        // Removal of the registered interface is treated the same way as its
                        // arrival.
                        if (guidId == "{5b45201d-f2f2-4f3b-85bb-30ff1f953599}")
                        {

                            if (asynchronousPipeHelper != null)
                            {
                                asynchronousPipeHelper.Close();
                                BehaviorStatusTimer.Stop();
                                BehaviorStatusTimer.Start();
                            }

                        }
                    }
                }
            }

            // Userdefined command as a by 128-255 windows 128 to 255 
            else if (control >= (int)ROGCommandInformation.ServiceUserCommand && control <= (int)ROGCommandInformation.ServiceUserPredCommand)
            {
                // After CustomCommand, the base class's OnCustomCommand is also called for the
                // same code.
                CustomCommand(control);
                base.OnCustomCommand(control);
            }

            else if (control == (int)ROGCommandInformation.ServiceHardwareProfileChage)
            {
                // Counter 1, left by a failed tuning, removes the XMP registry profile, sets the
                // Customization reboot flag, resets the counter to 0, stops XTU3SERVICE and
                // relaunches the service.
                if (eventType == (int)ROGHardwareChange.HardwareConfigChanged)
                {
                    //AC OC Mode or maybe change user account
                    if (ROGRegSetting.ReInitialXTUService == 1)
                    {
                        Logger.log_info("Re-InitialXTUService  ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                        ROGRegSetting.RemoveXMPProfileRegistry();
                        ROGRegSetting.SetRebootFlag((int)RebootFlag.Customization);
                        ROGRegSetting.ReInitialXTUService = 0;
                        StopXTUService();
                        RestartROGGaminCenterService();
                    }

                    else
                    {
                        if (g_OverclockClass != null)
                        {
                            if (g_OverclockClass.IsInitialization)
                            {
                                // Otherwise an evaluation runs only when the applied mode differs
                                // from the remembered one, for example KeepMode Extreme with
                                // CurrentMode Standard.
                                if (g_TurboGearModeClass.KeepMode != g_TurboGearModeClass.CurrentMode)
                                {
                                    BehaviorStatusTimer.Stop();
                                    BehaviorStatusTimer.Start();
                                }

                            }

                        }
                    }
                }
            }

            // Actives or stops the service
            else if (control == (int)ROGCommandInformation.ServicePause)
            {
                // Pause and continue codes call the ServiceBase overrides directly.
                OnPause();
            }

            else if (control == (int)ROGCommandInformation.ServiceContinue)
            {
                OnContinue();
            }
            // Power Event
            else if (control == (int)ROGCommandInformation.ServicePowerEvent)
            {
                switch (eventType)
                {
                    // When resume event has been calld
                    // Take up PowerBroadcast Status
                    case (int)ROGCommandInformation.ServicePowerChanged:

                        // Only a setting change for the AC/DC power source is handled. Other power
                        // settings fall through without action.
                        if (((POWERBROADCAST_SETTING)Marshal.PtrToStructure(eventData, typeof(POWERBROADCAST_SETTING))).PowerSetting == BriveriaWin32API.User32.GUID_ACDC_POWER_SOURCE)
                        {
                            PowerEvent(PowerBroadcastStatus.PowerStatusChange);
                            base.OnPowerEvent(PowerBroadcastStatus.PowerStatusChange);
                        }

                        break;
                    case (int)ROGCommandInformation.ServicePowerResume:

                        // Each resume type is passed on as the matching PowerBroadcastStatus,
                        // first to PowerEvent and then to the base class.
                        PowerEvent(PowerBroadcastStatus.ResumeAutomatic);
                        base.OnPowerEvent(PowerBroadcastStatus.ResumeAutomatic);
                        break;
                    case (int)ROGCommandInformation.ServicePowerResumeCritical:

                        PowerEvent(PowerBroadcastStatus.ResumeCritical);
                        base.OnPowerEvent(PowerBroadcastStatus.ResumeCritical);
                        break;
                    case (int)ROGCommandInformation.ServicePowerResumeSuspend:

                        PowerEvent(PowerBroadcastStatus.ResumeSuspend);
                        base.OnPowerEvent(PowerBroadcastStatus.ResumeSuspend);
                        break;
                    default:
                        break;
                }
            }
            Logger.log_info("End  ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);// Logger
            // Zero, the Win32 NO_ERROR value, is returned for every control code, handled or not.
            return 0;// return is necessary
        }
        #endregion

        #region ValraRen Service Register And UnRegister Device Notify
        /// <summary>
        /// Register DeviceNotification For RegisterServiceCtrlHandlerEx
        /// Add a resource-callback to detecte the gpu device and users' unlock files
        /// </summary>
        private void RegisterDeviceNotification(bool IsSupportOC)
        {
            // The delegate is kept in a field so the garbage collector does not free it while
            // native code holds its pointer. Each call replaces the previous handler.
            myCallback = new Advapi32.ServiceControlHandlerEx(ServiceControlHandler);
            Advapi32.RegisterServiceCtrlHandlerEx(ServiceName, myCallback, IntPtr.Zero);

            // ServiceHandle from ServiceBase is the handle that notifications are registered
            // against. If it is zero, no registration happens.
            if (ServiceHandle != IntPtr.Zero)
            {
                RegDeviceChangeEvent();
                if (IsSupportOC)
                {
                    // DEVICE_NOTIFY_SERVICE_HANDLE
                    hPowerSrc = User32.RegisterPowerSettingNotification(ServiceHandle, ref BriveriaWin32API.User32.GUID_ACDC_POWER_SOURCE, 1);
                    Logger.log_info("Power Src Handle : " + hPowerSrc.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }

            }

        }

        /// <summary>
        /// Refresh GPU Event Handler
        /// </summary>
        public void RegDeviceChangeEvent()
        {

            // Builds a device interface filter for this class GUID. The same GUID is compared as a
            // string in ServiceControlHandler.
            Guid gpuGUID = new Guid("{5B45201D-F2F2-4F3B-85BB-30FF1F953599}");
            DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();
            devBroadcastDeviceInterface.dbcc_size = Marshal.SizeOf(devBroadcastDeviceInterface);
            devBroadcastDeviceInterface.dbcc_devicetype = User32.DBT_DEVTYP_DEVICEINTERFACE;
            // ToByteArray gives the GUID's in-memory byte layout, which is the form dbcc_classguid
            // holds.
            devBroadcastDeviceInterface.dbcc_classguid = gpuGUID.ToByteArray();

            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceInterface.dbcc_size);
            Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);
            // Each call replaces deviceEventHandle with a new registration. This happens in
            // RegisterDeviceNotification and again on the EnableGPUOC command.
            deviceEventHandle = BriveriaWin32API.User32.RegisterDeviceNotification(ServiceHandle, devBroadcastDeviceInterfaceBuffer, 1);
            Logger.log_info("Event Handle : " + deviceEventHandle.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        #endregion

        /// <summary>
        /// Called only in the two re-initialize paths, just before RestartROGGaminCenterService.
        /// </summary>
        protected void StopXTUService()
        {
            Logger.log_info("Begin - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            try
            {
                using (ServiceController sc = new ServiceController("XTU3SERVICE"))
                {
                    // A stop is requested only for a running or start-pending service. Stop
                    // returns without waiting for the service to reach the stopped state, and a
                    // missing service throws, which is logged.
                    if (sc.Status == ServiceControllerStatus.Running || sc.Status == ServiceControllerStatus.StartPending)
                    {
                        sc.Stop();
                    }

                    Logger.log_info("ServiceControllerStatus : " + sc.Status.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                Logger.log_info("Exception : " + ex.ToString(), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            Logger.log_info("End - ", this.GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        #region ValraRen Service Implicit 
        /// <summary>
        /// Implicit call to release resource
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The standard dispose pattern: managed components are released only when disposing is
            // true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region ValraRen Service Initialize Attribute
        /// <summary>
        /// Creates the watcher with events enabled inside BeginInit/EndInit, and sets the service
        /// flags. ServiceName "DorraBex" is also the name passed to RegisterServiceCtrlHandlerEx.
        /// </summary>
        private void InitializeComponent()
        {
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Changed);
            // 
            // DorraBex
            // 
            this.AutoLog = false;
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;
            this.CanShutdown = true;
            this.ServiceName = "DorraBex";
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();

        }
        #endregion
    }
}
