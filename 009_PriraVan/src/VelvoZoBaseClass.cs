/*
 * An abstract base that runs CPU and GPU tuning-mode switches and the firmware (ATK) calls that go
 * with them. Derived classes supply library initialization and the per-mode CPU and GPU setters.
 * This class decides the order, records the result flags and sends the fan, memory-voltage and
 * D-notify commands. InitialOverclockHelper has to run before TuningMode, and g_SupportCPUTuning
 * and g_SupportGPUTuning decide which side is used. The fan-speed and full-speed members use the
 * shared atkLib created by BaseInitialization. SetATKControl and SetDNotifyControl instead open
 * and close their own device on each call.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using TelvoTro;
using TelvoTro.ROGRegistry;
using BriveriaWin32API;

namespace PriraVan
{
    namespace FentaLio
    {
        public abstract class VelvoZoBaseClass
        {
            /// <summary>
            /// BaseInitialization rejects any version below this value, which leaves 0 as the only
            /// version it refuses.
            /// </summary>
            private const uint SUPPORT_MINIMUM_ELVAVEL_GAMING_CENTER = 0x01;  // 1.0.0.0 0x00000001

            /// <summary>
            /// The status word from the fan command carries the full-speed flag in the bit tested
            /// here, and the speed in its low 16 bits.
            /// </summary>
            private const uint ATK_FAN_FULL_SPEED_SETTING_STATUS = 0x00080000;
            private const uint ATK_FAN_SPEED_PRM_MASK = 0x0000ffff;
            private const uint ATK_FAN_FULL_SPEED_PRM_MASK = 0x00080000;
            private const int ATK_CPU_FAN_CONTROL_COMMAND = 0x00110013;
            private const int ATK_GPU_FAN_CONTROL_COMMAND = 0x00110014;
            private const int ATK_MEMORY_VOLTAGE_CONTROL_COMMAND = 0x00120073;
            private const int ATK_D_NOTIFY_CONTROL_COMMAND = 0x00120074;        // ATK_MEMORY_VOLTAGE_CONTROL_COMMAND + 1 

            public abstract void UnInitialOverclockHelper();
            public abstract bool SetGPUTuningMode(int OverclockMode);
            public abstract bool SetCPUTuningMode(int OverclockMode);
            public abstract bool CheckManualCofnigureFile(int TurboGearMode);
            public abstract bool CPULibraryInitialization(UInt32 ValraRenVersion);
            public abstract bool GPULibraryInitialization(UInt32 ValraRenVersion);
            public abstract bool LoadManualConfigureFile();
            public abstract bool LoadConfigureFile();
            public abstract bool Restart();
            public abstract bool IsForceRestart();
            public abstract bool SetCPUTemporaryManualMode(bool IsStandardMode);
            public abstract bool SetGPUTemporaryManualMode(bool IsStandardMode);
            public abstract List<decimal> GetELVAVELTuningItem(UInt32 ItemID, out decimal DefaultValue);

            public string XMPFrequencyByConfig { get { return g_XMPFrequencyByConfig; } }
            public int SupportTurboGearMode { get { return g_SupportTurboGearMode; } }
            public int OverClockType { get { return g_OverClockType; } }
            public bool SupportCPUTuning { get { return g_SupportCPUTuning; } }
            public bool SupportGPUTuning { get { return g_SupportGPUTuning; } }
            public bool SupportDNotify { get { return g_SupportDNotify; } }
            public bool IsInitialization { get { return g_IsInitialization; } }
            public bool RestartRequired { get { return g_RestartRequired; } }

            public bool CPUTuningIsSuccessed { get { return g_bCPUTuningIsSuccessed; } }
            public bool GPUTuningIsSuccessed { get { return g_bGPUTuningIsSuccessed; } }
            public int CPUVendor { get { return g_CPUVendorID; } }

            protected TelvoTro.ASUSGPUTweakClass g_BriveriaGPUTweakClass;
            /// <summary>
            /// Indexed by mode number in SetATKControl, so it must hold an entry for every mode
            /// passed there, after mode 5 has been mapped to 1.
            /// </summary>
            protected int[] MemoryVoltageByATK;
            protected BriveriaWin32API.ATKLib atkLib;

            protected UInt32 g_PhysicalCount;
            protected UInt32 g_LogicalCount;
            protected UInt32 g_LogicalCountOnPhysical;

            protected bool g_SupportCPUTuning;
            protected bool g_SupportGPUTuning;
            protected bool g_SupportDNotify;
            protected bool g_IsInitialization;
            protected bool IsPauseGPUOC;

            protected int g_SupportTurboGearMode = -1;
            protected int g_OverClockType = 1;
            protected string g_XMPFrequencyByConfig;
            protected int g_CPUVendorID;

            protected bool g_RestartRequired;
            protected bool g_bCPUTuningIsSuccessed;
            protected bool g_bGPUTuningIsSuccessed;

            /// <summary>
            /// Holds the callback given to the GPU tweak class, so that changes on the tweak side
            /// re-apply a GPU mode through GPUTweakConfigFileEvent.
            /// </summary>
            Action GPUTweakEvent;

            public VelvoZoBaseClass() { }

            /// <summary>
            /// g_IsInitialization is set at the start and cleared only when neither side succeeded.
            /// A paused GPU side counts as a success without loading anything, so it alone keeps
            /// the result true.
            /// </summary>
            public bool InitialOverclockHelper()
            {
                Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                g_IsInitialization = true;
                bool bRetVal_CPU = false;
                bool bRetVal_GPU = false;


                Logger.log_info("Initial CPU Tuning", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (SupportCPUTuning)
                {
                    bRetVal_CPU = this.CPULibraryInitialization(1);
                }

                Logger.log_info("Initial GPU Tuning", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (SupportGPUTuning)
                {
                    GPUTweakEvent = GPUTweakConfigFileEvent;

                    // When GPU overclocking is turned off in the settings, the GPU library and the
                    // tweak class are not created, and later GPU mode switches are skipped.
                    IsPauseGPUOC = !ROGRegSetting.EnableGPUOC;
                    bRetVal_GPU = true;

                    if (!IsPauseGPUOC)
                    {
                        bRetVal_GPU = GPULibraryInitialization(2);

                        if (bRetVal_GPU)
                        {
                            g_BriveriaGPUTweakClass = new ASUSGPUTweakClass();
                            g_BriveriaGPUTweakClass.Initialization(GPUTweakEvent);
                        }
                    }
                }

                if ((bRetVal_CPU == false) && (bRetVal_GPU == false))
                {
                    g_IsInitialization = false;
                }

                Logger.log_info(String.Format("CPU Initialization : {0} GPU Initializatin : {1} GPU OC Enable : {2}", String.Format(bRetVal_CPU.ToString()), String.Format(bRetVal_GPU.ToString()), String.Format(IsPauseGPUOC.ToString())), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                Logger.log_info("End - bRetVal : " + g_IsInitialization.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return g_IsInitialization;
            }

            /// <summary>
            /// When the tweak class reports its overclock status, mode 5 is applied. Otherwise the
            /// stored turbo gear mode from the settings is applied again.
            /// </summary>
            public void GPUTweakConfigFileEvent()
            {
                Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (g_BriveriaGPUTweakClass != null && g_BriveriaGPUTweakClass.GPUTweakIsOCStatus(true))
                {
                    g_bGPUTuningIsSuccessed = SetGPUTuningMode(5);
                }
                else
                {
                    g_bGPUTuningIsSuccessed = SetGPUTuningMode(ROGRegSetting.GetRealTurboGearMode());
                }
                Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            /// <summary>
            /// Does nothing when GPU tuning is unsupported or paused, which leaves
            /// g_bGPUTuningIsSuccessed at the true value set by TuningMode. A reported tweak-class
            /// overclock status replaces the requested mode with 5.
            /// </summary>
            private void GPUOverclockWithGPUTweak(int SwitchMode)
            {
                Logger.log_info("Begin Switch Mode - " + SwitchMode, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (SupportGPUTuning && !IsPauseGPUOC)
                {
                    if (g_BriveriaGPUTweakClass != null && g_BriveriaGPUTweakClass.GPUTweakIsOCStatus(false))
                    {
                        g_bGPUTuningIsSuccessed = SetGPUTuningMode(5);
                    }
                    else
                    {
                        g_bGPUTuningIsSuccessed = SetGPUTuningMode(SwitchMode);
                    }
                }
                Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            /// <summary>
            /// Both result flags start at true, so a skipped CPU or GPU step counts as successful.
            /// Mode 4 loads the manual configuration before any setter runs.
            /// </summary>
            public void TuningMode(int m_SwitchMode, bool IsOnlyGPU)
            {
                Logger.log_info("Begin - SwitchMode : " + m_SwitchMode.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                g_RestartRequired = false;
                g_bCPUTuningIsSuccessed = g_bGPUTuningIsSuccessed = true; 

                if (m_SwitchMode == 4)
                {
                    LoadManualConfigureFile();
                }

                if (SupportCPUTuning && !IsOnlyGPU)
                {
                    g_bCPUTuningIsSuccessed = SetCPUTuningMode(m_SwitchMode);
                }

                // For modes 3 and 4, the firmware settings are applied before the GPU mode. For
                // every other mode, the GPU mode is applied first.
                if ((m_SwitchMode == 3) || (m_SwitchMode == 4))
                {
                    SetATKControl(m_SwitchMode);
                    GPUOverclockWithGPUTweak(m_SwitchMode);
                }
                else
                {
                    GPUOverclockWithGPUTweak(m_SwitchMode);
                    SetATKControl(m_SwitchMode);
                }
                Logger.log_info(String.Format("CPU Tuning Result : {0}  GPU Tuning Result : {1} RequiredRestart : {2}", String.Format(g_bCPUTuningIsSuccessed.ToString()), String.Format(g_bGPUTuningIsSuccessed.ToString()), String.Format(RestartRequired.ToString())), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            /// <summary>
            /// Creates the shared ATK device on first use. On later calls the existing device is
            /// uninitialized and opened again, and false is returned if opening it fails.
            /// </summary>
            protected bool BaseInitialization(UInt32 GamingCenterVersion)
            {
                if (GamingCenterVersion < SUPPORT_MINIMUM_ELVAVEL_GAMING_CENTER)
                {
                    return false;
                }

                if (atkLib == null)
                {
                    atkLib = new BriveriaWin32API.ATKLib();
                }
                else
                {
                    atkLib.UninitializeATKACPIDevice();
                }

                if (!atkLib.InitializeATKACPIdevice())
                {
                    Logger.log_info("ATK Initialization Faile ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                return true;
            }

            protected void BaseUninitialization()
            {
                if (atkLib != null)
                {
                    atkLib.UninitializeATKACPIDevice();
                }
            }

            /// <summary>
            /// Needs atkLib from BaseInitialization. On a successful read, the low 16 bits are
            /// multiplied by 100; for example, a raw 0x00080023 gives 35 and then 3500. A failed
            /// read returns 0.
            /// </summary>
            protected UInt32 CPUFanSpeedFromATK
            {
                get
                {
                    UInt32 dwRetVal = 0;

                    if (atkLib.One_WMIMethod_INT(ATKLib.STSD, ATK_CPU_FAN_CONTROL_COMMAND, ref dwRetVal))
                    {
                        Logger.log_trace("CPUFanSpeedFromATK - " + dwRetVal.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        dwRetVal = (dwRetVal & ATK_FAN_SPEED_PRM_MASK) * 100;
                    }

                    return dwRetVal;
                }
            }

            protected UInt32 GPUFanSpeedFromATK
            {
                get
                {
                    UInt32 dwRetVal = 0;

                    if (atkLib.One_WMIMethod_INT(ATKLib.STSD, ATK_GPU_FAN_CONTROL_COMMAND, ref dwRetVal))
                    {
                        Logger.log_trace("GPUFanSpeedFromATK - " + dwRetVal.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        dwRetVal = (dwRetVal & ATK_FAN_SPEED_PRM_MASK) * 100;
                    }

                    return dwRetVal;
                }
            }

            /// <summary>
            /// True only when the firmware read succeeds and the full-speed status bit is set;
            /// otherwise the result is false.
            /// </summary>
            public bool IsTurnOnFullSpeed
            {
                get
                {
                    bool bRetVal = false;
                    UInt32 dwRetVal = 0;

                    if (atkLib.One_WMIMethod_INT(ATKLib.STSD, ATK_CPU_FAN_CONTROL_COMMAND, ref dwRetVal))
                    {
                        bRetVal = (dwRetVal & ATK_FAN_FULL_SPEED_SETTING_STATUS) == ATK_FAN_FULL_SPEED_SETTING_STATUS;
                    }

                    return bRetVal;
                }
            }
            /// <summary>
            /// Sends the request through the CPU fan command, whose status IsTurnOnFullSpeed reads.
            /// The result is true only when the firmware returns a non-zero value, and the ref
            /// argument is never written back.
            /// </summary>
            public bool SetTurnOnFullSpeed(ref bool IsTurnOnFullSpeed)
            {
                bool bRetVal = false;
                UInt32 dwRetVal = 0;

                if (atkLib.One_WMIMethod_INT(ATKLib.STSD, ATK_CPU_FAN_CONTROL_COMMAND, ref dwRetVal))
                {
                    // Convert.ToInt32 sends the bool as 1 for true and 0 for false.
                    if (atkLib.Two_WMIMethod_INT(ATKLib.SVED, ATK_CPU_FAN_CONTROL_COMMAND, Convert.ToInt32(IsTurnOnFullSpeed), ref dwRetVal))
                    {
                        bRetVal = dwRetVal != 0;
                    }
                }

                return bRetVal;
            }

            /// <summary>
            /// Uses a local ATK device that shadows the shared field and is opened and closed on
            /// every call. If it fails to open, nothing is sent.
            /// </summary>
            public void SetATKControl(int SelectdMode)
            {
                Logger.log_info("Begin - Select Mode : " + SelectdMode.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                BriveriaWin32API.ATKLib atkLib = new ATKLib();
                uint dwRetVal = 0;

                bool isSuccessful = false;

                // Mode 5 is treated as mode 1, both for the D-notify value and for the
                // memory-voltage table index.
                if (SelectdMode == 5)
                {
                    SelectdMode = 1;
                }

                if (atkLib.InitializeATKACPIdevice())
                {
                    int controlVal = 0;
                    // Mode mapping for D-notify: mode 1 sends 2, mode 2 sends 0, and any other
                    // mode sends 1. For example, mode 5 becomes 1 and sends 2. isSuccessful is
                    // only logged and never returned.
                    if (g_SupportDNotify)
                    {
                        controlVal = 1;
                        if (SelectdMode == 1)
                        {
                            controlVal = 2;
                        }
                        else if (SelectdMode == 2)
                        {
                            controlVal = 0;
                        }

                        isSuccessful = atkLib.Two_WMIMethod_INT(ATKLib.SVED, ATK_D_NOTIFY_CONTROL_COMMAND, controlVal, ref dwRetVal);
                        Logger.log_info(String.Format("D Notify Control : {0} Result : {1}  Successful : {2} ", controlVal, dwRetVal, isSuccessful), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }

                    Logger.log_info(String.Format("Memory Voltage By ATK Value : {0}  ", MemoryVoltageByATK[SelectdMode]), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // The memory-voltage command is sent only when the table entry for this mode
                    // is 0 or 1. Any other entry leaves the firmware setting as it is.
                    if (MemoryVoltageByATK[SelectdMode] == 0 || MemoryVoltageByATK[SelectdMode] == 1)
                    {
                        dwRetVal = 0;
                        if (atkLib.One_WMIMethod_INT(ATKLib.STSD, ATK_MEMORY_VOLTAGE_CONTROL_COMMAND, ref dwRetVal))
                        {
                            // The device reads the value back joined to the 0x00010000 success flag;
                            // any other reading means the table's value is written.
                            int MemoryVoltageWithSuccessFlag = 0x00010000 | MemoryVoltageByATK[SelectdMode];
                            Logger.log_info(String.Format("Get Memory Voltage By ATK : Result : {0}  MemoryVoltageWithSuccessFlag : {1} ", dwRetVal, MemoryVoltageWithSuccessFlag), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            if (dwRetVal != MemoryVoltageWithSuccessFlag)
                            {
                                isSuccessful = atkLib.Two_WMIMethod_INT(ATKLib.SVED, ATK_MEMORY_VOLTAGE_CONTROL_COMMAND, MemoryVoltageByATK[SelectdMode], ref dwRetVal);
                                Logger.log_info(String.Format("Memory Voltage By ATK : {0} Result : {1}  Successful : {2} ", MemoryVoltageByATK[SelectdMode], dwRetVal, isSuccessful), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            }
                        }
                    }
                    atkLib.UninitializeATKACPIDevice();
                }
                Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            /// <summary>
            /// Same mode mapping as the D-notify step in SetATKControl, but with no memory-voltage
            /// step. The device is opened only when D-notify is supported.
            /// </summary>
            public void SetDNotifyControl(int SelectdMode)
            {
                Logger.log_info("Begin - Select Mode : " + SelectdMode.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                if (SelectdMode == 5)
                {
                    SelectdMode = 1;
                }

                if (g_SupportDNotify)
                {
                    BriveriaWin32API.ATKLib atkLib = new ATKLib();
                    uint dwRetVal = 0;
                    bool isSuccessful = false;

                    if (atkLib.InitializeATKACPIdevice())
                    {
                        int controlVal = 1;

                        if (SelectdMode == 1)
                        {
                            controlVal = 2;
                        }
                        else if (SelectdMode == 2)
                        {
                            controlVal = 0;
                        }

                        isSuccessful = atkLib.Two_WMIMethod_INT(ATKLib.SVED, ATK_D_NOTIFY_CONTROL_COMMAND, controlVal, ref dwRetVal);
                        Logger.log_info(String.Format("D Notify Control : {0} Result : {1}  Successful : {2} ", controlVal, dwRetVal, isSuccessful), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        atkLib.UninitializeATKACPIDevice();
                    }
                }
                Logger.log_info("End - Is Support D-Notify : " + g_SupportDNotify.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    } // namespace FentaLio
}
