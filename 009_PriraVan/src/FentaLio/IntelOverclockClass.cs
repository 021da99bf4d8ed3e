/*
 * Maps per-mode tuning settings, read from configuration objects, onto Intel's overclocking SDK
 * for the CPU and onto a GPU offset helper, and then applies, checks or resets them.
 * LoadConfigureFile and LoadManualConfigureFile turn configuration strings into lists of id/value
 * proposals and into GPU offset pairs. These are stored in arrays indexed by mode number.
 * CPULibraryInitialization opens the SDK tuning library that every CPU apply and check method
 * calls, so it must run before them, and it reads the XMP flag that the loaders set. The apply
 * methods pass a proposal list to ProposeChange, then to ApplyChanges, and record whether a
 * restart is needed.
 */
using System;
using System.Security;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Tuning;
using GarreLor;
using TorvoTix;
using TelvoTro;
using TelvoTro.ROGRegistry;
using System.Globalization;
using BriveriaWin32API;
using System.Management;
namespace PriraVan.FentaLio
{
    /// <summary>
    /// Holds the SDK handles, the per-mode proposal tables, the GPU helper and a cached control
    /// list as instance state. The overrides below all read or replace that shared state, so one
    /// instance works with one loaded configuration at a time.
    /// </summary>
    public class IntelOverclockClass : VelvoZoBaseClass
    {
        public IntelOverclockClass()
        {
            g_CPUVendorID = CPU_VENDOR_ID.INTEL;
            // The restart flag starts true whenever the registry holds any reboot flag other than
            // NO_REBOOT, so a restart still pending from earlier tuning is reported before this
            // instance applies anything. SetCPUTuningMode and SetCPUTemporaryManualMode clear it
            // and then take the new value from ProposeChange.
            g_RestartRequired = (ROGRegSetting.HaveRebootFlag() != (uint)RebootFlag.NO_REBOOT) ? true : false;
        }

        /// <summary>
        /// Control ids treated as per-core ratio settings. The n-th ActivitCore field of a
        /// configuration is proposed under entry n-1, and the temporary-mode and check methods use
        /// this table to pick ratio entries out of a mode list. The ten ids are all distinct, so a
        /// proposal id matches at most one entry.
        /// </summary>
        static uint[] MULTIPLIERS_CORE = new uint[]
        {
            0x1D,
            0x1E,
            0x1F,
            0x20,
            0x2A,
            0x2B,
            0x60,
            0x61,
            0x6B,
            0x6C

        };

        /// <summary>
        /// SDK control ids used both as ClientTuningProposal.Id and as the argument to GetControl.
        /// Each one pairs with one configuration field in the loaders below. The values are passed
        /// to the library unchanged and are not interpreted in this class.
        /// </summary>
        private const UInt32 CORE_VOLTAGE_OFFSET = 0x22;
        private const UInt32 CORE_VOLTAGE = 0x02;
        private const UInt32 CORE_VOLTAGE_MODE = 0x58;
        private const UInt32 REFERENCE_CLOCK = 0x01;
        private const UInt32 PROCESSOR_CACHE_RATIO = 0x4C;
        private const UInt32 TURBO_BOOST_SHORT_POWER_MAX = 0x2F;
        private const UInt32 TURBO_BOOST_POWER_MAX = 0x30;
        private const UInt32 TURBO_BOOST_ENABLE = 0x31;
        private const UInt32 XMP_PROFILE_STATUS = 0x40;
        private const UInt32 MEMORY_CLOCK_MULTIPLIERS = 0x49;
        private const UInt32 MEMORY_MULTIPLIERS = 0x13;
        private const UInt32 PROCESSOR_CORE_ICC_MAX = 0x66;
        private const UInt32 CACHE_ICC_MAX = 0x6A;
        private const UInt32 CACHE_VOLTAGE = 0x4D;
        private const UInt32 CACHE_VOLTAGE_MODE = 0x4E;
        private const UInt32 CACHE_VOLTAGE_OFFSET = 0x4F;

        /// <summary>
        /// Tuning interface taken from the SDK instance. It is null until CPULibraryInitialization
        /// runs and again after UnInitialOverclockHelper. Every CPU propose, apply, compare and
        /// restart call in this class goes through it.
        /// </summary>
        Intel.Overclocking.SDK.Tuning.ITuningLibrary tuning;
        Intel.Overclocking.SDK.IIntelOverclockingLibrary theSdk;
        /// <summary>
        /// Five slots indexed by mode number, each holding a proposal list or null. A null slot
        /// means the configuration gave no usable CPU value for that mode, and SetCPUTuningMode
        /// refuses such a mode. The whole array is null when the configuration did not match or
        /// does not enable CPU tuning.
        /// </summary>
        List<ClientTuningProposal>[] TurboGearModeForCPU;
        /// <summary>
        /// GPU offset pairs per mode, with the same five-slot indexing as the CPU table. The array
        /// is null unless LoadConfigureFile found an overclock type that enables GPU tuning.
        /// </summary>
        GPUTurboGearItems[] TurboGearModeForGPU;

        /// <summary>
        /// GPU tuning helper, kept only while its Initialization has succeeded. SetGPUTuningMode
        /// uses a non-null value as the sign that GPU offsets can be sent.
        /// </summary>
        QuateTo g_GPUTuningControlHelper;
        /// <summary>
        /// Set by either loader once a memory-control value parses, and never cleared in this
        /// class. IsSupportXMP only queries the SDK for XMP profiles while this is true.
        /// </summary>
        bool NeedToCheckXMP;
        /// <summary>
        /// Snapshot of the SDK's available controls. It is read by GetELVAVELTuningItem and by the
        /// result logging, and it is replaced whenever one of the methods below calls
        /// GetAvailableControls again.
        /// </summary>
        List<ClientTuningControl> g_GetAvailableControls;
        /// <summary>
        /// Fixed en-US culture, so decimal fields such as voltages parse and log with a dot as the
        /// decimal point whatever the system locale. For example "1.25" always reads as 1.25.
        /// </summary>
        CultureInfo g_EnglishCulture = new CultureInfo("en-US");
        /// <summary>
        /// Gates only the per-control result logging after ApplyChanges. Because that logging block
        /// also refreshes g_GetAvailableControls, turning this off also stops that refresh. It does
        /// not change what is applied.
        /// </summary>
        bool IsEnableLog = true;
        /// <summary>
        /// this method handler Before CPU HW access, init needed data structure
        /// </summary>
        /// <param name="GamingCenterVersion"></param>
        /// <returns></returns>
        public override bool GPULibraryInitialization(uint GamingCenterVersion)
        {
            Logger.log_info("Begin - GamingCenterVersion : " + GamingCenterVersion.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            bool bRetVal = false;
            // A helper left from an earlier call is released through its own UnInitialization
            // before the reference is overwritten, so calling this method again replaces the
            // helper rather than stacking a second one.
            if(g_GPUTuningControlHelper != null)
            {
                g_GPUTuningControlHelper.UnInitialization();
            }
            g_GPUTuningControlHelper = new QuateTo();
            bRetVal = g_GPUTuningControlHelper.Initialization(GamingCenterVersion);
            // On failure the field is set back to null. SetGPUTuningMode then answers false for
            // every mode until a later initialization succeeds.
            if(!bRetVal)
            {
                g_GPUTuningControlHelper = null;
            }
                
            Logger.log_info("End - bRetVal : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return bRetVal;
        }
        public override bool CPULibraryInitialization(uint GamingCenterVersion)
        {
            Logger.log_info("Begin  - ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // BaseInitialization must succeed first. When it fails, the SDK object is never
            // created and tuning stays null, so the CPU methods that reach tuning cannot work
            // until this method succeeds.
            if (!BaseInitialization(GamingCenterVersion))
                return false;

            theSdk = new Intel.Overclocking.SDK.IntelOverclockingLibrary();
            tuning = theSdk.TuningLib;
            tuning.Initialize();
            // This list is cached for GetELVAVELTuningItem, and the apply methods refresh it after
            // each change.
            g_GetAvailableControls = tuning.GetAvailableControls();
            // The delay value is handed to the library as written. It is set once here, after
            // Initialize, and is not changed anywhere else in this class.
            tuning.SetTuningDelay(5);
            // The WMI core count is only queried when no count is held yet, so a count that is
            // already non-zero is kept across repeated initialization.
            if (g_PhysicalCount == 0)
            {
                g_PhysicalCount = GetSystemInfo();
            }

            // IsSupportXMP depends on NeedToCheckXMP, which only the configuration loaders set.
            // The XMP status is therefore read from the SDK only when LoadConfigureFile ran before
            // this method. Otherwise the registry receives false and status 0.
            IsSupportXMP();
            Logger.log_info("End  - ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return true;
        }
        public override void UnInitialOverclockHelper()
        {
            // Base state is released first, then the SDK references are dropped and the GPU helper
            // is uninitialized and cleared. After this, CPULibraryInitialization and
            // GPULibraryInitialization must run again before any tuning call.
            BaseUninitialization();
            tuning = null;
            theSdk = null;
            if(g_GPUTuningControlHelper!=null)
            {
                g_GPUTuningControlHelper.UnInitialization();
            }
            g_GPUTuningControlHelper = null;
        }

        /// <summary>
        /// Parse XML Default Cnfigure FIle
        /// </summary>
        public override bool LoadConfigureFile()
        {

            Logger.log_info("Begin -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            ROGTurboGearConfiguration TurboGearConfig = new ROGTurboGearConfiguration(true);

            // Support flags and both mode arrays are reset before matching. When the configuration
            // does not match the model, CPU, GPU and D-Notify support all end up false, the arrays
            // stay null and the method returns false.
            g_SupportCPUTuning = g_SupportGPUTuning = g_SupportDNotify = false;

            TurboGearModeForCPU = null;
            TurboGearModeForGPU = null;
            //Check if match DefaultTable.xml by NBModelName
            bool bConfigIsMatch = TurboGearConfig.CPUModelIsMatch();
            Logger.log_info(string.Format("NB Model : {0}  CPU Mode Name : {1} ", TurboGearConfig.NBModelName, TurboGearConfig.GetCPUMode), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            if (bConfigIsMatch)
            {
                // For a matching configuration, its version is written to the registry, and the
                // supported mode, overclock type and D-Notify flag are copied from it before they
                // decide which tables to build.
                ROGRegSetting.SetConfigVer(TurboGearConfig.GetConfigureVersion);
                g_SupportTurboGearMode = TurboGearConfig.SupportOverClockMode;
                g_OverClockType = TurboGearConfig.OverClockType;
                g_SupportDNotify = TurboGearConfig.IsSupportDNotify;
                 Logger.log_info(string.Format("Support TurboGear Mode : {0}  OverClock Type : {1}  D-Notify : {2}",
                     SupportTurboGearMode, OverClockType, g_SupportDNotify), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                // CPU tuning is enabled for the CPU-only and all-component overclock types. The
                // XMP frequency from the configuration is stored in both the field and the
                // registry only when the supported mode is Optimized or Manual.
                if ((OverClockType == (uint)OVERCLOCK_TYPE.CPU_OVERCLOCK) || (OverClockType == (uint)OVERCLOCK_TYPE.ALL_OVERCLOCK))
                {
                    g_SupportCPUTuning = true;
                    TurboGearModeForCPU = new List<ClientTuningProposal>[5];

                    if (SupportTurboGearMode == (uint)TurboGearMode.Optimized || SupportTurboGearMode == (uint)TurboGearMode.Manual)
                    {
                        ROGRegSetting.XMPFrequencyFromRegsitry = g_XMPFrequencyByConfig = TurboGearConfig.XMPFrequency;
                    }
                }

                // GPU tuning, and its five-slot offset table, is enabled only for the two
                // overclock types tested here.
                if ((OverClockType == (uint)OVERCLOCK_TYPE.CPU_OVERCLOCK) || (OverClockType == (uint)OVERCLOCK_TYPE.GPU_OVERCLOCK))
                {
                    g_SupportGPUTuning = true;
                    TurboGearModeForGPU = new GPUTurboGearItems[5];
                }

                Logger.log_info(string.Format("Support CPU Tuning : {0}  Support GPU Tuning : {1}", g_SupportCPUTuning.ToString(), g_SupportGPUTuning.ToString()), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                // Memory voltages get their own five-slot array with one value per mode, filled by
                // the loop below. LoadManualConfigureFile later overwrites the Manual slot.
                MemoryVoltageByATK = new int[5];
                List<ClientTuningProposal> m_ClientTuningProposal = null;
                GPUTurboGearItems m_GPUTurboGearItems = null;
                // Each mode from Standard through Manual is selected on the configuration object
                // in turn, and the CPU and GPU readers then read that mode's fields. Each result
                // lands in the slot with the same index, so the enum values of these modes must
                // stay below five.
                for (int GearModeIndex = (int)TurboGearMode.Standard; GearModeIndex <= (int)TurboGearMode.Manual; GearModeIndex++)
                {
                    Logger.log_info("SelectedOverClockMode : " + GearModeIndex.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    TurboGearConfig.SelectedOverClockMode(GearModeIndex);
                    if (g_SupportCPUTuning)
                    {
                        // The out list is null for a mode with no parsable CPU field. That null is
                        // stored in the slot, and SetCPUTuningMode later treats it as a mode it
                        // cannot apply.
                        LoadCPUConfiguration(TurboGearConfig, out m_ClientTuningProposal);
                        TurboGearModeForCPU[GearModeIndex] = m_ClientTuningProposal;
                    }
                    if (g_SupportGPUTuning)
                    {
                        LoadGPUConfiguration(TurboGearConfig, out m_GPUTurboGearItems);
                        TurboGearModeForGPU[GearModeIndex] = m_GPUTurboGearItems;
                    }
                    // The memory voltage is copied for every mode in the loop, whether CPU tuning,
                    // GPU tuning or neither is enabled.
                    MemoryVoltageByATK[GearModeIndex] = TurboGearConfig.MemoryVoltageByATK;

                    
                        Logger.log_info("Memory Voltage :" + MemoryVoltageByATK[GearModeIndex],this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                }
                // When Manual or Optimized is supported, the separate manual configuration then
                // replaces the Manual slots built in the loop. Its false return is not checked, so
                // a manual configuration that fails to initialize leaves the loop's Manual values
                // in place.
                if (SupportTurboGearMode == (int)TurboGearMode.Manual || SupportTurboGearMode == (int)TurboGearMode.Optimized)
                {
                    
                    LoadManualConfigureFile();
                }

            }
            else
            {
                TurboGearConfig = null;
            }
            
            Logger.log_info("End - bRetVal : ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // The return value only reports whether the configuration matched the model. It does
            // not show whether any mode holds usable values.
            return bConfigIsMatch;
        }

        /// <summary>
        /// Builds one mode's GPU offsets from the mode currently selected on the configuration. For
        /// each offset, an empty string leaves the property at whatever the new GPUTurboGearItems
        /// holds, and a non-numeric string stores 0. For example "abc" stores 0 and logs 0, while
        /// "250" stores 250.
        /// </summary>
        private void LoadGPUConfiguration(ROGTurboGearConfiguration TurboGearConfig, out GPUTurboGearItems m_GPUTurboGearItems)
        {
            Logger.log_info("Begin -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            m_GPUTurboGearItems = new GPUTurboGearItems();
            //Get Graphics Clock Offset Setting. -50~1000
            String strGraphicsClockOffset = TurboGearConfig.GPUProcessorClockOffset;
            int GraphicsClockOffset = 0; 
            if (!string.IsNullOrEmpty(strGraphicsClockOffset))
            {
                if (int.TryParse(strGraphicsClockOffset, out GraphicsClockOffset))
                {
                    m_GPUTurboGearItems.ProcessorOffset = GraphicsClockOffset;
                }
                else
                {
                    m_GPUTurboGearItems.ProcessorOffset = 0;
                }
            }

            Logger.log_info(string.Format("Graphics Clock Offset : {0} - {1} ", strGraphicsClockOffset, GraphicsClockOffset), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            //Get Memory Clock Offset Setting. -50~1000
            GraphicsClockOffset = 0;
            strGraphicsClockOffset = TurboGearConfig.GPUMemoryClockOffset; 
            if (!string.IsNullOrEmpty(strGraphicsClockOffset))
            {
                if (int.TryParse(strGraphicsClockOffset, out GraphicsClockOffset))
                {
                    m_GPUTurboGearItems.MemoryOffset = GraphicsClockOffset;
                }
                else
                {
                    m_GPUTurboGearItems.MemoryOffset = 0;
                }
            }

            Logger.log_info(string.Format("Memory Clock Offset : {0} - {1} ", strGraphicsClockOffset, GraphicsClockOffset), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            Logger.log_info("End -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Builds one mode's CPU proposal list from the configuration's selected mode. Each
        /// non-empty field that parses becomes one proposal with its control id, in the fixed order
        /// of the steps below. Empty or unparsable fields produce nothing. If nothing was added,
        /// the list is returned as null; otherwise a turbo boost enable proposal with value 1 is
        /// appended last.
        /// </summary>
        private void LoadCPUConfiguration(ROGTurboGearConfiguration TurboGearConfig, out List<ClientTuningProposal> m_ClientTuningProposal)
        {
            Logger.log_info("Begin -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            m_ClientTuningProposal = new List<ClientTuningProposal>();
            // _value is set to -1 before each field so that the log can tell an empty field from a
            // failed parse, because decimal.TryParse sets its out value to 0 on failure. For
            // example, an empty ActivitCore1 logs -1, while "x" logs 0 and adds no proposal.
            decimal _value = -1;

            // The ten ActivitCore fields map in order to the ten MULTIPLIERS_CORE ids,
            // ActivitCore1 to entry 0 through ActivitCore10 to entry 9. They parse with the
            // current culture and the default number style, unlike the voltage and power fields
            // further down.
            String sstr = TurboGearConfig.ActivitCore1;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[0],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore1 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[0], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore2;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[1],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore2 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[1], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore3;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[2],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore3 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[2], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore4;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[3],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore4 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[3], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore5;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[4],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore5 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[4], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore6;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[5],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore6 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[5], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore7;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[6],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore7 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[6], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore8;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[7],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore8 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[7], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore9;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[8],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore9 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[8], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ActivitCore10;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = MULTIPLIERS_CORE[9],
                                                Value = _value
                                            });
            Logger.log_info(string.Format("ActivitCore10 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[9], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            // Voltage, reference clock, power, cache and current fields use NumberStyles.Float
            // with the en-US culture. A value such as "1.350" parses the same on any locale, while
            // a thousands separator such as in "1,000" makes the parse fail and skips the field.
            sstr = TurboGearConfig.CoreVoltage;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CORE_VOLTAGE,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CoreVoltage ({0}) : {1} - {2} ", CORE_VOLTAGE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            // The core voltage mode and cache ratio use the current-culture parse, like the
            // ratios. The cache voltage mode below uses the en-US float parse instead.
            sstr = TurboGearConfig.CoreVoltageMode;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CORE_VOLTAGE_MODE,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CORE_VOLTAGE_MODE ({0}) : {1} - {2} ", CORE_VOLTAGE_MODE, sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ProcessorCacheRatio;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = PROCESSOR_CACHE_RATIO,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("PROCESSOR_CACHE_RATIO ({0}) : {1} - {2} ", PROCESSOR_CACHE_RATIO, sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ReferenceClock;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = REFERENCE_CLOCK,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("REFERENCE_CLOCK ({0}) : {1} - {2} ", REFERENCE_CLOCK, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            // Power limits, cache values and current limits are not range-checked here. Any parsed
            // number goes into the proposal list exactly as written, and only the library's
            // ProposeChange decides what to do with it.
            sstr = TurboGearConfig.TurboBoostPowerMax;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = TURBO_BOOST_POWER_MAX,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("TURBO_BOOST_POWER_MAX ({0}) : {1} - {2} ", TURBO_BOOST_POWER_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.TurboBoostShortPowerMax;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = TURBO_BOOST_SHORT_POWER_MAX,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("TURBO_BOOST_SHORT_POWER_MAX ({0}) : {1} - {2} ", TURBO_BOOST_SHORT_POWER_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.CacheVoltage;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CACHE_VOLTAGE,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CACHE_VOLTAG ({0}) : {1} - {2} ", CACHE_VOLTAGE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.CacheVoltageMode;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CACHE_VOLTAGE_MODE,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CACHE_VOLTAGE_MODE ({0}) : {1} - {2} ", CACHE_VOLTAGE_MODE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.CacheIccMax;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CACHE_ICC_MAX,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CACHE_ICC_MAX ({0}) : {1} - {2} ", CACHE_ICC_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.ProcessorCoreIccMax;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = PROCESSOR_CORE_ICC_MAX,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("PROCESSOR_CORE_ICC_MAX ({0}) : {1} - {2} ", PROCESSOR_CORE_ICC_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            // Both voltage offsets accept a leading sign under NumberStyles.Float, so "-0.05"
            // parses to -0.05 and is proposed as a negative offset.
            sstr = TurboGearConfig.CacheVoltageOffset;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CACHE_VOLTAGE_OFFSET,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CACHE_VOLTAG_OFFSET ({0}) : {1} - {2} ", CACHE_VOLTAGE_OFFSET, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            sstr = TurboGearConfig.CoreVoltageOffset;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = CORE_VOLTAGE_OFFSET,
                                                Value = _value
                                            });
            Logger.log_info(string.Format("CORE_VOLTAG_OFFSET ({0}) : {1} - {2} ", CORE_VOLTAGE_OFFSET, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            _value = -1;
            // A parsed memory-control value sets NeedToCheckXMP so that IsSupportXMP later queries
            // the SDK, and it is proposed under XMP_PROFILE_STATUS. Only a value of exactly 1 adds
            // the memory clock multiplier and memory multiplier proposals, in that order. For
            // example, 0 or 2 proposes the status alone.
            sstr = TurboGearConfig.MemoryControl;
            if (!string.IsNullOrEmpty(sstr))
                if (decimal.TryParse(sstr, out _value))
                {
                    NeedToCheckXMP = true;
                    m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = XMP_PROFILE_STATUS,
                                                Value = _value
                                            });
                    Logger.log_info(string.Format("Memory Control ({0}) : {1}", XMP_PROFILE_STATUS, _value.ToString()), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    if (_value == 1)
                    {
                        // _value is reused for the two multiplier fields. Each is parsed and added
                        // on its own, so a failed clock multiplier does not stop the memory
                        // multiplier from being proposed.
                        sstr = TurboGearConfig.MemoryClockMultipliers;
                        if (!string.IsNullOrEmpty(sstr))
                            if (decimal.TryParse(sstr, out _value))
                            {
                                m_ClientTuningProposal.Add(
                                                        new ClientTuningProposal
                                                        {
                                                            Id = MEMORY_CLOCK_MULTIPLIERS,
                                                            Value = _value
                                                        });
                                Logger.log_info(string.Format("Memory Clock Multipliers ({0}) : {1}", MEMORY_CLOCK_MULTIPLIERS, _value.ToString()), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            }
                        sstr = TurboGearConfig.MemoryMultipliers;
                        if (!string.IsNullOrEmpty(sstr))
                            if (decimal.TryParse(sstr, out _value))
                            {
                                m_ClientTuningProposal.Add(
                                                        new ClientTuningProposal
                                                        {
                                                            Id = MEMORY_MULTIPLIERS,
                                                            Value = _value
                                                        });
                                Logger.log_info(string.Format("Memory Multiplier ({0}) : {1}", MEMORY_MULTIPLIERS, _value.ToString()), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            }
                    }
                }

            // Turbo boost enable is only appended to a non-empty list. A mode with no CPU fields
            // therefore stays null and is rejected by SetCPUTuningMode, rather than proposing that
            // single entry.
            if(m_ClientTuningProposal.Count != 0)
            {
                _value = -1;               
                m_ClientTuningProposal.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = TURBO_BOOST_ENABLE,
                                                Value = 1
                                            });
                Logger.log_info(string.Format("TURBO_BOOST_ENABLE ({0}) : 1 ", TURBO_BOOST_ENABLE), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            else
            {
                m_ClientTuningProposal = null;
            }

            Logger.log_info("End -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
 
        /// <summary>
        /// Parse XML Default Cnfigure FIle
        /// </summary>
        public override bool LoadManualConfigureFile()
        {
            // Reads the manual configuration and replaces the Manual slots of the CPU and GPU
            // tables and of the memory-voltage array. It relies on LoadConfigureFile having
            // allocated those arrays for each enabled component. It returns false without changing
            // anything when the manual configuration failed to initialize.
            Logger.log_info("Begin -", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            ROGTurboGearManualConfiguration TurboGearConfig = new ROGTurboGearManualConfiguration();

            if (!TurboGearConfig.IsInitialization)
            {
                return false;
            }

            #region for CPU OverClock Tuning

            if (g_SupportCPUTuning)
            {
                // Unlike the per-mode reader, this list starts with the reference clock and always
                // gets the turbo boost enable proposal, so the Manual CPU list is never empty,
                // even when every field is blank.
                List<ClientTuningProposal> m_ClientTuningProposals = new List<ClientTuningProposal>();
                decimal _value = -1;
                String sstr = TurboGearConfig.ReferenceClock;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = REFERENCE_CLOCK,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("REFERENCE_CLOCK ({0}) : {1} - {2} ", REFERENCE_CLOCK, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore1;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[0],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore1 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[0], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
 
                _value = -1;
                sstr = TurboGearConfig.ActivitCore2;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[1],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore2 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[1], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore3;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[2],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore3 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[2], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore4;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[3],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore4 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[3], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore5;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[4],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore5 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[4], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore6;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[5],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore6 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[5], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore7;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[6],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore7 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[6], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore8;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[7],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore8 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[7], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore9;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[8],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore9 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[8], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ActivitCore10;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = MULTIPLIERS_CORE[9],
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("ActivitCore10 ({0}) : {1} - {2} ", MULTIPLIERS_CORE[9], sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CoreVoltage;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CORE_VOLTAGE,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CORE_VOLTAGE ({0}) : {1} - {2} ", CORE_VOLTAGE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                sstr = TurboGearConfig.CoreVoltageMode;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CORE_VOLTAGE_MODE,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CORE_VOLTAGE_MODE ({0}) : {1} - {2} ", CORE_VOLTAGE_MODE, sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ProcessorCacheRatio;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = PROCESSOR_CACHE_RATIO,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("PROCESSOR_CACHE_RATIO ({0}) : {1} - {2} ", PROCESSOR_CACHE_RATIO, sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.TurboBoostPowerMax;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = TURBO_BOOST_POWER_MAX,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("TURBO_BOOST_POWER_MAX ({0}) : {1} - {2} ", TURBO_BOOST_POWER_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.TurboBoostShortPowerMax;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = TURBO_BOOST_SHORT_POWER_MAX,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("TURBO_BOOST_SHORT_POWER_MAX ({0}) : {1} - {2} ", TURBO_BOOST_SHORT_POWER_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CacheIccMax;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CACHE_ICC_MAX,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CACHE_ICC_MAX ({0}) : {1} - {2} ", CACHE_ICC_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CacheVoltage; ;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CACHE_VOLTAGE,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CACHE_VOLTAG ({0}) : {1} - {2} ", CACHE_VOLTAGE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CacheVoltageMode;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CACHE_VOLTAGE_MODE,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CACHE_VOLTAGE_MODE ({0}) : {1} - {2} ", CACHE_VOLTAGE_MODE, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.ProcessorCoreIccMax;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = PROCESSOR_CORE_ICC_MAX,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("PROCESSOR_CORE_ICC_MAX ({0}) : {1} - {2} ", PROCESSOR_CORE_ICC_MAX, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CacheVoltageOffset;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CACHE_VOLTAGE_OFFSET,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CACHE_VOLTAG_OFFSET ({0}) : {1} - {2} ", CACHE_VOLTAGE_OFFSET, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                sstr = TurboGearConfig.CoreVoltageOffset;
                if (!string.IsNullOrEmpty(sstr))
                    if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                        m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = CORE_VOLTAGE_OFFSET,
                                                    Value = _value
                                                });
                Logger.log_info(string.Format("CORE_VOLTAG_OFFSET ({0}) : {1} - {2} ", CORE_VOLTAGE_OFFSET, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                _value = -1;
                
                // The log line runs before parsing, so it shows the raw string next to -1. When
                // the field is empty or does not parse, the Manual memory voltage uses the plain
                // value. A parsed 2 selects the XMP-specific voltage, and any other parsed number
                // also uses the plain one.
                sstr = TurboGearConfig.MemoryControl;
                Logger.log_info(string.Format("Memory Control ({0}) : {1} - {2} ", XMP_PROFILE_STATUS, sstr, _value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                if (!string.IsNullOrEmpty(sstr) && decimal.TryParse(sstr, out _value))
                {
                    NeedToCheckXMP = true;
                    m_ClientTuningProposals.Add(
                                            new ClientTuningProposal
                                            {
                                                Id = XMP_PROFILE_STATUS,
                                                Value = _value
                                            });
                    if (_value == 2)
                    {
                        MemoryVoltageByATK[(int)TurboGearMode.Manual] = TurboGearConfig.MemoryVoltageByATKOnXMP;
                    }
                    else
                    {
                        MemoryVoltageByATK[(int)TurboGearMode.Manual] = TurboGearConfig.MemoryVoltageByATK;
                    }

                }
                else
                {
                    MemoryVoltageByATK[(int)TurboGearMode.Manual] = TurboGearConfig.MemoryVoltageByATK;
                }

                Logger.log_info("Memory Voltage By ATK : {0} " + MemoryVoltageByATK[(int)TurboGearMode.Manual], this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                // _value still holds the memory-control result here: the parsed number, 0 after a
                // failed parse, or -1 when the field was empty, because the && skips TryParse.
                // Only a parsed 1 adds the multiplier proposals. Here they use the en-US float
                // parse and the memory multiplier comes before the clock multiplier.
                if (_value == 1)
                {
                    _value = -1;
                    sstr = TurboGearConfig.MemoryMultipliers;
                    if (!string.IsNullOrEmpty(sstr))
                        if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                            m_ClientTuningProposals.Add(
                                                    new ClientTuningProposal
                                                    {
                                                        Id = MEMORY_MULTIPLIERS,
                                                        Value = _value
                                                    });
                    Logger.log_info(string.Format("MEMORY_MULTIPLIERS ({0}) : {1} - {2} ", MEMORY_MULTIPLIERS, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                    _value = -1;
                    sstr = TurboGearConfig.MemoryClockMultipliers;
                    if (!string.IsNullOrEmpty(sstr))
                        if (decimal.TryParse(sstr, System.Globalization.NumberStyles.Float, g_EnglishCulture, out _value))
                            m_ClientTuningProposals.Add(
                                                    new ClientTuningProposal
                                                    {
                                                        Id = MEMORY_CLOCK_MULTIPLIERS,
                                                        Value = _value
                                                    });
                    Logger.log_info(string.Format("MEMORY_CLOCK_MULTIPLIERS ({0}) : {1} - {2} ", MEMORY_CLOCK_MULTIPLIERS, sstr, _value.ToString(g_EnglishCulture)), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                }

                // Appended unconditionally as the final entry, after any memory proposals, so the
                // Manual list always ends with it.
                m_ClientTuningProposals.Add(
                                                new ClientTuningProposal
                                                {
                                                    Id = TURBO_BOOST_ENABLE,
                                                    Value = 1
                                                });
                Logger.log_info(string.Format("TURBO_BOOST_ENABLE ({0}) : 1 ", TURBO_BOOST_ENABLE), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                Logger.log_info("LoadTurboBearManualConfigureFile : " + m_ClientTuningProposals.Count.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                // The new list replaces whatever LoadConfigureFile read for Manual. With CPU
                // tuning enabled, this slot is always non-null afterwards.
                TurboGearModeForCPU[(int)TurboGearMode.Manual] = m_ClientTuningProposals;
            }
            #endregion

            #region for GPU OverClock Tuning
            // GPU offsets follow the same rules as LoadGPUConfiguration: an empty string keeps the
            // new object's value and an unparsable string gives 0. The result replaces the Manual
            // GPU slot.
            if (g_SupportGPUTuning)
            {
                Int32 GraphicsClockOffset = 0;
                GPUTurboGearItems m_GPUTurboGearItems = new GPUTurboGearItems();
                //Get Graphics Clock Offset Setting. -50~1000
                String strGraphicsClockOffset = TurboGearConfig.GPUProcessorClockOffset;
                if (!string.IsNullOrEmpty(strGraphicsClockOffset))
                {
                    if (int.TryParse(strGraphicsClockOffset, out GraphicsClockOffset))
                    {
                        m_GPUTurboGearItems.ProcessorOffset = GraphicsClockOffset;
                    }
                    else
                    {
                        m_GPUTurboGearItems.ProcessorOffset = 0;
                    }
                }

                Logger.log_info(string.Format("Graphics Clock Offset : {0} - {1} ", strGraphicsClockOffset, GraphicsClockOffset), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);


                //Get Memory Clock Offset Setting. -50~1000
                GraphicsClockOffset = 0;
                strGraphicsClockOffset = TurboGearConfig.GPUMemoryClockOffset;
                if (!string.IsNullOrEmpty(strGraphicsClockOffset))
                {
                    
                    if (int.TryParse(strGraphicsClockOffset, out GraphicsClockOffset))
                    {
                        m_GPUTurboGearItems.MemoryOffset = GraphicsClockOffset;
                    }
                    else
                    {
                        m_GPUTurboGearItems.MemoryOffset = 0;
                    }
                }

                 Logger.log_info(string.Format("Memory Clock Offset : {0} - {1} ", strGraphicsClockOffset, GraphicsClockOffset), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                TurboGearModeForGPU[(int)TurboGearMode.Manual] = m_GPUTurboGearItems;                
                
            }
            #endregion


            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // Returns true whenever the manual configuration initialized, even if CPU and GPU
            // tuning are both disabled and nothing was stored.
            return true;
        }
         

        public override bool CheckManualCofnigureFile(int RealROGMode)
        {
            // Returns true when at least one Manual CPU setting differs from the value currently
            // active in the SDK. It returns false when all found controls match, when CPU tuning
            // is off, or when there is no Manual list. Control ids that GetControl does not return
            // are skipped, and if none is found at all the method returns true.
            Logger.log_info("Begin - Real ROG Mode " + RealROGMode, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            bool Result = true;
            // TurboGearModeForCPU is only indexed when CPU tuning is on, which is exactly when
            // LoadConfigureFile allocated it.
            if (!g_SupportCPUTuning || TurboGearModeForCPU[(int)TurboGearMode.Manual] == null)
            {
                return false;
            }
            
            
            IList<ClientTuningControl> SupportedClients = tuning.GetAvailableControls();
            // ToArray copies the stored list into a new array, so the stored list itself is not
            // resized or reordered by this method.
            ClientTuningProposal[] ManualList = (TurboGearModeForCPU[(int)TurboGearMode.Manual]).ToArray();
            ClientTuningControl SupportItem = null;
            if(ManualList == null)
            {
                return Result;
            }
            Logger.log_info("ManualList - " + ManualList.Count<ClientTuningProposal>(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Outside Manual mode the ratio settings come from Standard. For each Standard entry
            // whose id is the cache ratio or one of MULTIPLIERS_CORE, the first Manual entry with
            // the same id takes the Standard value before the comparison. For example, if Standard
            // gives the first core id 45 and Manual gives 50, the check expects 45, so only the
            // non-ratio Manual settings keep their manual values.
            if (RealROGMode != (int)TurboGearMode.Manual)
            {
                if (TurboGearModeForCPU[(int)TurboGearMode.Standard] != null)
                {
                    Logger.log_info("TurboGearModeForCPU[1]  ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    ClientTuningProposal[] StandardList = (TurboGearModeForCPU[(int)TurboGearMode.Standard]).ToArray();
                    int CompareID = -1;
                    if (StandardList != null)
                    {
                        Logger.log_info("StandardList - " + StandardList.Count<ClientTuningProposal>(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        for (int i = 0; i < StandardList.Length; i++)
                        {                            
                            CompareID = -1;
                            // Any other Standard setting, such as a voltage or power limit, is
                            // ignored here and leaves the Manual value as the expected one.
                            if (StandardList[i].Id == PROCESSOR_CACHE_RATIO)
                            {
                                CompareID = i;
                            }
                            else
                            {
                                for (int j = 0; j < MULTIPLIERS_CORE.Length; j++)
                                {
                                    if (StandardList[i].Id == MULTIPLIERS_CORE[j])
                                    {
                                        CompareID = i;
                                        break;                                        
                                    }
                                }
                            }

                            if (CompareID != -1)
                            {
                                for(int j = 0 ; j < ManualList.Length ; j++)
                                {
                                    if(StandardList[CompareID].Id == ManualList[j].Id)
                                    {
                                        // Only the first Manual entry with a matching id is
                                        // overwritten before the inner loop stops.
                                        ManualList[j].Value = StandardList[CompareID].Value;
                                        break;
                                    }
                                }
                            }
                        }
                        StandardList = null;

                    }

                }

            }


            // Result is reset and then tracks the most recent compared control, and the loop stops
            // at the first mismatch. After the loop, false means a mismatch or no control found,
            // and true means every found control matched. The return value inverts it.
            Result = false;
            for (int i = 0; i < ManualList.Length; i++)
            {                
                SupportItem = tuning.GetControl(ManualList[i].Id);
                if (SupportItem != null)
                {
                    // Values are compared with decimal equality, which compares numeric value, so
                    // an active 1.00 and a proposed 1.0 count as equal.
                    Result = SupportItem.ActiveValue == ManualList[i].Value;
                    Logger.log_info(string.Format("{0} : {1} - {2} ", Result, SupportItem.ActiveValue, ManualList[i].Value), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    if (!Result)
                    {
                        break;
                    }
                }
            }
            SupportedClients = null;
            ManualList = null;
            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return !Result;
        }
        
        //Get Current Memory Status XMPProfile flag and NeedToCheckXMP flag    
        public void IsSupportXMP()
        {
            // Writes two registry values: whether the first XMP profile the SDK reports has any
            // non-zero item, and the truncated active value of the XMP status control. When
            // NeedToCheckXMP is false or tuning is null, it writes false and 0 without querying
            // the SDK.
            Logger.log_info("Begin - Need To Check XMP " ,this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            bool IsSupport = false;
            int Status = 0;

            if (NeedToCheckXMP)
            {
                if (tuning != null)
                {
                    List<List<ClientTuningProposal>> list = tuning.GetXmpProfiles();

                    if (list != null && list.Count > 0)
                    {
                        // Only the first profile is inspected. A profile whose items are all zero
                        // counts as unsupported, and a null or empty profile list leaves support
                        // false.
                        List<ClientTuningProposal> clientv = list[0];
                        if (clientv != null)
                        {
                            // check all value of xmp profile item
                            for (int j = 0; j < clientv.Count; j++)
                            {
                                if(clientv[j].Value!= 0)
                                {
                                    IsSupport = true;
                                    break;
                                }
                            }
                        }                        
                    }

                    ClientTuningControl lstClient = tuning.GetControl(XMP_PROFILE_STATUS);
                    if(lstClient != null)
                    {
                        // decimal.ToInt32 drops the fraction toward zero, so an active value of
                        // 1.0 is stored as 1. The status is read whether or not a usable profile
                        // was found.
                        Status = decimal.ToInt32(lstClient.ActiveValue);
                    }
                }
                

            }
            // Both registry writes happen on every call, so a call made while XMP checking is off
            // overwrites earlier values with false and 0.
            ROGRegSetting.SetSupportXMPProfile(IsSupport);
            ROGRegSetting.CurrentMemoryStatus = Status;
            
            Logger.log_info("End - Is Support XMP : " + IsSupport.ToString() + " Memory Status : " + Status.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }

        public override bool SetCPUTuningMode(int SelectedMode)
        {
            // Applies one mode's CPU proposal list, or the Standard list when Default is selected,
            // and returns whether both ProposeChange and ApplyChanges succeeded. The result is
            // also kept in g_bCPUTuningIsSuccessed. g_RestartRequired is cleared first and then
            // set from ProposeChange, so after a call it reflects only this request. Any
            // exception, such as from a negative mode or a null Standard slot, is logged and turns
            // the result false.
            Logger.log_info("Begin - SelectedMode : " + SelectedMode, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            g_RestartRequired = false;
            try
            {
                if (SelectedMode != (int)TurboGearMode.Default)
                {
                    // Only non-Default modes are range-checked. A mode beyond the table length or
                    // with a null slot fails before the SDK is touched.
                    if (SelectedMode >= TurboGearModeForCPU.Length || TurboGearModeForCPU[SelectedMode] == null)
                    {
                        Logger.log_info("End - SelectedMode Fail ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        return false;
                    }
                }

                List<ClientTuningProposalResult> m_ClientTuningProposalResults = new List<ClientTuningProposalResult>();
                List<ClientTuningProposal> m_ClientTuningProposal = null;
                // Default proposes the Standard list after moving every entry whose id the SDK
                // currently offers to the front. Each matched entry is removed and reinserted at
                // index 0, which reverses the matched entries: for [A, B, C] with all three
                // available, the list ends as [C, B, A]. Unmatched entries end up after them. This
                // reorders the list held in the Standard slot itself, so the new order remains for
                // later calls.
                if (SelectedMode == (int)TurboGearMode.Default)
                {
                    m_ClientTuningProposal = TurboGearModeForCPU[(int)TurboGearMode.Standard];
                    g_GetAvailableControls =  tuning.GetAvailableControls();
                    for (int i = 0; i < m_ClientTuningProposal.Count; i++)
                    {
                        for (int j=0;j< g_GetAvailableControls.Count;j++)
                        {
                            if (m_ClientTuningProposal[i].Id == g_GetAvailableControls[j].Id)
                            {

                                var Prop = m_ClientTuningProposal[i];
                                m_ClientTuningProposal.RemoveAt(i);
                                m_ClientTuningProposal.Insert(0, Prop);
                                Logger.log_info("Restor To Default ID : " + Prop.Id + " Value : " + Prop.Value, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                break;
                            }
                        }
                    }

                }
                else
                {
                    m_ClientTuningProposal = TurboGearModeForCPU[SelectedMode];
                }
                Logger.log_info("The Length of ClientTuningProposal : " + m_ClientTuningProposal.Count.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                // ApplyChanges is only called after a successful ProposeChange, and it receives
                // the restart flag that ProposeChange reported.
                g_bCPUTuningIsSuccessed = tuning.ProposeChange(m_ClientTuningProposal, out m_ClientTuningProposalResults, out g_RestartRequired);
                Logger.log_info("ProposeChange : " + g_bCPUTuningIsSuccessed.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                if (g_bCPUTuningIsSuccessed)
                {
                    g_bCPUTuningIsSuccessed = tuning.ApplyChanges(g_RestartRequired);
                    Logger.log_info("ApplyChanges : " + g_bCPUTuningIsSuccessed.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    // This block refreshes the cached control list used by GetELVAVELTuningItem,
                    // so that cache is only refreshed after an apply while IsEnableLog is true.
                    if (IsEnableLog)
                    {
                        Logger.log_info(string.Format("Restart Required : {0}  Tuning Result Items : {1} bCPURetVal :{2} ", g_RestartRequired, m_ClientTuningProposalResults.Count, g_bCPUTuningIsSuccessed), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        g_GetAvailableControls = tuning.GetAvailableControls();
                        // Each proposal result is matched by id against the refreshed control
                        // list, so that its reboot and enable flags are logged next to the active
                        // and proposed values. Results with no matching control are not logged.
                        for (int i = 0; i < m_ClientTuningProposalResults.Count; i++)
                        {
                            for (int j = 0; j < g_GetAvailableControls.Count; j++)
                            {
                                if (m_ClientTuningProposalResults[i].Id == g_GetAvailableControls[j].Id)
                                {
                                    Logger.log_info(string.Format("{0} - Reboot:{1} Enable:{2}  Proposed Result:{3}  Active:{4}  Proposed Value:{5}", g_GetAvailableControls[j].Name, m_ClientTuningProposalResults[i].RebootRequired, m_ClientTuningProposalResults[i].Enabled, m_ClientTuningProposalResults[i].Value.ToString(g_EnglishCulture), g_GetAvailableControls[j].ActiveValue, g_GetAvailableControls[j].ProposedValue), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                    break;
                                }
                            }
                        }
                    }

                }

            }
            catch (System.Exception Exp)
            {
                g_bCPUTuningIsSuccessed = false;
                Logger.log_info("Exception : " + Exp.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            Logger.log_info("End - bRetVal : " + g_bCPUTuningIsSuccessed, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return g_bCPUTuningIsSuccessed;
        }


        /// <summary>
        /// According the Support Mode Item from XML Configure file
        /// </summary>
        /// <param name="SelectedMode"></param>
        public override bool SetGPUTuningMode(int SelectedMode)
        {
            // Returns false without doing anything when no GPU helper exists. Default sends zero
            // offsets to the helper. Any other mode sends the offsets stored in its slot, and a
            // mode beyond the table returns false. A null slot or a negative mode throws inside
            // the try and is logged as a false result.
            Logger.log_info("Begin - SelectedMode : " + SelectedMode, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            bool bRetVal = false;
            try
            {
                if (g_GPUTuningControlHelper != null)
                {
                    if (SelectedMode == (int)TurboGearMode.Default)
                    {
                        bRetVal = g_GPUTuningControlHelper.ConfigureTuningValue(0, 0, 0);
                        Logger.log_info("Reset to Default GPU Tuning Result : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    }
                    else if (TurboGearModeForGPU != null && SelectedMode < TurboGearModeForGPU.Length)
                    {
                        Logger.log_info(string.Format("Graphics Offset : {0}  MemoryOffset : {1}", TurboGearModeForGPU[SelectedMode].ProcessorOffset, TurboGearModeForGPU[SelectedMode].MemoryOffset), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        bRetVal = g_GPUTuningControlHelper.ConfigureTuningValue(TurboGearModeForGPU[SelectedMode].ProcessorOffset, TurboGearModeForGPU[SelectedMode].MemoryOffset, 0);

                        Logger.log_info("GPU Tuning Result : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    }
                }

            }
            catch (System.Exception Exp)
            {
                bRetVal = false;
                Logger.log_info("Exception : " + Exp.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            Logger.log_info("End - bRetVal : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return bRetVal;
        }

        public override bool SetGPUTemporaryManualMode(bool IsStandardMode)
        {
            // Switches GPU offsets and D-Notify together to Standard or Manual, and returns only
            // the GPU result; the D-Notify call's outcome is not used. The order depends on the
            // direction: Standard applies the GPU offsets before D-Notify, and Manual sets
            // D-Notify before the offsets.
            bool bRetVal = false;
            if(IsStandardMode)
            {
                bRetVal = SetGPUTuningMode((int)TurboGearMode.Standard);
                SetDNotifyControl((int)TurboGearMode.Standard);
            }

            else
            {
                SetDNotifyControl((int)TurboGearMode.Manual);
                bRetVal = SetGPUTuningMode((int)TurboGearMode.Manual);
            }
            return bRetVal;

        }


        public override bool SetCPUTemporaryManualMode(bool IsStandardMode)
        {
            // Applies only the ratio part of the Standard or Manual list, meaning the cache ratio
            // and the ids in MULTIPLIERS_CORE, and leaves voltages, power limits and memory
            // settings out of the proposal. It uses the same propose-then-apply sequence as
            // SetCPUTuningMode, but returns its own result without updating
            // g_bCPUTuningIsSuccessed.
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            bool bRetVal = false;
            g_RestartRequired = false;
            try
            {
                List<ClientTuningProposalResult> m_ClientTuningProposalResults = new List<ClientTuningProposalResult>();
                var m_ClientTuningProposal = new List<ClientTuningProposal>();
                List<ClientTuningProposal> m_ClientProposal = null;
                
                if (IsStandardMode)
                {
                    m_ClientProposal = TurboGearModeForCPU[(int)TurboGearMode.Standard];
                }
                else
                {
                    m_ClientProposal = TurboGearModeForCPU[(int)TurboGearMode.Manual];
                }

                // A null slot throws here, and the catch returns false. Kept items stay in their
                // stored order and each appears once, because the MULTIPLIERS_CORE ids are
                // distinct. If the list has no ratio entries, an empty list is still proposed.
                foreach (var item in m_ClientProposal)
                {
                    if (item.Id == PROCESSOR_CACHE_RATIO)
                    {
                        m_ClientTuningProposal.Add(item);
                    }
                    else
                    {
                        for (int j = 0; j < MULTIPLIERS_CORE.Length; j++)
                        {
                            if (item.Id == MULTIPLIERS_CORE[j])
                            {
                                m_ClientTuningProposal.Add(item);
                            }
                        }
                    }
                }               
                Logger.log_info("The Length of ClientTuningProposal : " + m_ClientTuningProposal.Count.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                bRetVal = tuning.ProposeChange(m_ClientTuningProposal, out m_ClientTuningProposalResults, out g_RestartRequired);
                Logger.log_info("ProposeChange : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                if (bRetVal)
                {
                    bRetVal = tuning.ApplyChanges(g_RestartRequired);
                    Logger.log_info("ApplyChanges : " + bRetVal, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                    if (IsEnableLog)
                    {                    
                        Logger.log_info(string.Format("Restart Required : {0}  Tuning Result Items : {1} bCPURetVal :{2} ", g_RestartRequired, m_ClientTuningProposalResults.Count, bRetVal), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        g_GetAvailableControls = tuning.GetAvailableControls();
                        for (int i = 0; i < m_ClientTuningProposalResults.Count; i++)
                        {
                            for (int j = 0; j < g_GetAvailableControls.Count; j++)
                            {
                                if (m_ClientTuningProposalResults[i].Id == g_GetAvailableControls[j].Id)
                                {
                                    Logger.log_info(string.Format("{0} - Reboot:{1} Enable:{2}  Proposed Result:{3}  Active:{4}  Proposed Value:{5}", g_GetAvailableControls[j].Name, m_ClientTuningProposalResults[i].RebootRequired, m_ClientTuningProposalResults[i].Enabled, m_ClientTuningProposalResults[i].Value.ToString(g_EnglishCulture), g_GetAvailableControls[j].ActiveValue, g_GetAvailableControls[j].ProposedValue), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                    break;
                                }
                            }
                        }
                    }
                    

               }

            }
            catch (System.Exception Exp)
            {
                bRetVal = false;
                Logger.log_info("Exception : " + Exp.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            Logger.log_info("End - bRetVal : " + bRetVal.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return bRetVal;
        }

        public override bool IsForceRestart()
        {
            // Compares up to four Standard settings with their active SDK values:
            // PROCESSOR_CORE_ICC_MAX, PROCESSOR_CACHE_RATIO, XMP_PROFILE_STATUS and
            // REFERENCE_CLOCK. It returns true at the first one that differs. It returns false
            // when the CPU table is absent, when every found control matches, or when an exception
            // such as a null Standard slot occurs.
            Logger.log_info("Begin -  ", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

            bool bCPUTuningModeNeedRestart = false;
            if(TurboGearModeForCPU == null || TurboGearModeForCPU.Length == 0)
            {
                Logger.log_info("End -  : " + bCPUTuningModeNeedRestart, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return bCPUTuningModeNeedRestart;
            }

            try
            {
                Logger.log_info(" TurboGearModeForCPU -  " + TurboGearModeForCPU.Length.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                Int32 CheckTime = 0;
                ClientTuningControl m_ClientTuningControl;
                // CheckTime counts only controls that GetControl actually returned, so ids missing
                // from the SDK do not count toward the limit of four comparisons. The flag is
                // overwritten on each comparison, and the loop breaks as soon as it turns true, so
                // a later match never clears an earlier mismatch.
                foreach (var Prop in TurboGearModeForCPU[(int)TurboGearMode.Standard])
                {
                    if (Prop.Id == PROCESSOR_CORE_ICC_MAX)
                    {
                        Logger.log_info(" PROCESSOR_CORE_ICC_MAX  -  " + Prop.Value.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);                        
                        m_ClientTuningControl = tuning.GetControl(Prop.Id);
                        if (m_ClientTuningControl != null)
                        {
                            bCPUTuningModeNeedRestart = !(Decimal.Equals(m_ClientTuningControl.ActiveValue, Prop.Value));
                            CheckTime++;
                            Logger.log_info(" PROCESSOR_CORE_ICC_MAX CompareCount -  " + CheckTime.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        }
                    }
                    
                    else if (Prop.Id == PROCESSOR_CACHE_RATIO)
                    {
                        Logger.log_info(" PROCESSOR_CACHE_RATIO  -  " + Prop.Value.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
 
                        m_ClientTuningControl = tuning.GetControl(Prop.Id);
                        if (m_ClientTuningControl != null)
                        {
                            bCPUTuningModeNeedRestart = !(Decimal.Equals(m_ClientTuningControl.ActiveValue, Prop.Value));
                            CheckTime++;
                            Logger.log_info(" PROCESSOR_CACHE_RATIO CompareCount -  " + CheckTime.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        }
                    }
                    else if (Prop.Id == XMP_PROFILE_STATUS)
                    {
                        Logger.log_info(" XMP_PROFILE_STATUS  -  " + Prop.Value.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                        m_ClientTuningControl = tuning.GetControl(Prop.Id);
                        if (m_ClientTuningControl != null)
                        {
                            bCPUTuningModeNeedRestart = !(Decimal.Equals(m_ClientTuningControl.ActiveValue, Prop.Value));
                            CheckTime++;
                        }
                    }
                    else if (Prop.Id == REFERENCE_CLOCK)
                    {
                        Logger.log_info(" REFERENCE_CLOCK  -  " + Prop.Value.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        m_ClientTuningControl = tuning.GetControl(Prop.Id);
                        if (m_ClientTuningControl != null)
                        {
                            bCPUTuningModeNeedRestart = !(Decimal.Equals(m_ClientTuningControl.ActiveValue, Prop.Value));
                            CheckTime++;
                        }

                    }

                    // For example, if the Standard list holds the cache ratio before the reference
                    // clock and the cache ratio differs, the flag turns true and the loop stops
                    // before the reference clock is read.
                    if (CheckTime == 4 || (bCPUTuningModeNeedRestart))
                    {
                        break;
                    }
                }
            }
            catch (System.Exception Exp)
            {
                Logger.log_info(Exp.ToString(), this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }

            Logger.log_info("End -  : " + bCPUTuningModeNeedRestart, this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            return bCPUTuningModeNeedRestart;
        }
        public override bool Restart()
        {
            // Releases the GPU helper and then calls the tuning library's Restart. Any exception,
            // including one from a null tuning reference, makes the method return false instead of
            // propagating.
            try
            {
                if(g_GPUTuningControlHelper != null)
                {
                    g_GPUTuningControlHelper.UnInitialization();
                }
                    
                tuning.Restart();
                return true;
            }
            catch
            {
                return false;
            }

        }
        protected uint GetSystemInfo()
        {

            // Queries WMI in the local cimv2 namespace for the processor whose DeviceID is CPU0
            // and returns NumberOfCores from the first result. With no result it returns 0, which
            // makes CPULibraryInitialization query again on its next run.
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Processor Where DeviceID=\"CPU0\"");
            ManagementScope scope = new ManagementScope(@"\\.\ROOT\cimv2");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            foreach (ManagementObject obj in searcher.Get())
            {
                return uint.Parse(obj["NumberOfCores"].ToString());
            }
            return 0;
        }

        public override List<decimal> GetELVAVELTuningItem(uint ItemID, out decimal DefaultValue)
        {
            // Looks up one control id in the cached control list and returns its supported values
            // and default. An id the SDK does not offer returns null with a default of 0. The
            // cache is filled here on first use, which needs tuning to be non-null. Later
            // refreshes happen only in the apply methods, so the values reflect the last refresh
            // rather than the live library.
            List<decimal> List = null;
            DefaultValue = 0;
            if (g_GetAvailableControls == null)
            {
                g_GetAvailableControls = tuning.GetAvailableControls();
            }
            for (int j = 0; j < g_GetAvailableControls.Count; j++)
            {
                if (g_GetAvailableControls[j].Id == ItemID)
                {
                    List = g_GetAvailableControls[j].SupportedValues;
                    DefaultValue = g_GetAvailableControls[j].DefaultValue;
                    break;
                }
            }

            return List;
        }
    }
}
