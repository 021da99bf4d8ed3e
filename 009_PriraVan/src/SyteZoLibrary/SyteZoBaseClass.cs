/*
 * Holds the shared setup, teardown and helper queries behind the CPU and GPU monitors.
 * InitialMonitorHelper opens the ATK ACPI device, then builds the GPU helper and its record, then
 * calls the subclass's InitialCPUMonitor; BaseUninitialization releases the ATK device, the GPU
 * helper and the per-thread usage counters. Core counts are static, so every instance sees the
 * values written by the last initialised subclass. The ATK fan properties, the registry vendor
 * lookup and the WMI memory-speed query are standalone reads, and OnlyGetGPUHardwareInformation
 * uses its own temporary GPU helper to publish hardware and limiter data to RelayCommandHelper.
 */
namespace PriraVan.SyteZoLibrary
{
    public abstract class SyteZoBaseClass
    {
        #region Constants

        /// <summary>
        /// Minimum version accepted by BaseInitialization; InitialMonitorHelper passes this
        /// constant itself, so the check there always passes.
        /// </summary>
        protected const uint SUPPORT_MINIMUM_ELVAVEL_GAMING_CENTER = 1;
        private const uint ATK_FAN_FULL_SPEED_SETTING_STATUS = 0x80000;
        /// <summary>
        /// Only the low 16 bits of an ATK fan reply carry the speed; the fan properties multiply
        /// that by 100.
        /// </summary>
        private const uint ATK_FAN_SPEED_PRM_MASK = 0xFFFF;
        private const uint ATK_FAN_FULL_SPEED_PRM_MASK = 0x80000;
        private const int ATK_CPU_FAN_CONTROL_COMMAND = 0x110013;
        private const int ATK_GPU_FAN_CONTROL_COMMAND = 0x110014;
        /// <summary>
        /// Sensor IDs passed to the SDK monitoring library; core temperatures use the base ID plus
        /// the core index.
        /// </summary>
        protected const uint PROCESSOR_ID_CPU_UTILIZATION = 0;
        protected const uint PROCESSOR_ID_CPU_TEMPERATURE = 2701131777;
        protected const uint PROCESSOR_ID_PROCESSOR_FREQUENCY = 5;
        protected const uint PROCESSOR_ID_EACH_PROCESSOR_FREQUENCY = 41;
        protected const uint PROCESSOR_ID_MEMORY_FREQUENCY = 17;
        protected const uint VOLTAGES_ID_PROCESS_CORE_VOLTAGE = 2768240644;
        protected const uint FANS_ID_CPU_FAN_SPEED = 2751463425;
        protected const uint PROCESSOR_ID_CPU_CORE_TEMPERATURE_BASE = 7;

        #endregion

        #region Fields

        /// <summary>
        /// ATK ACPI device wrapper, created once and re-initialised on each BaseInitialization; the
        /// fan properties read through it.
        /// </summary>
        protected BriveriaWin32API.ATKLib atkLib;
        /// <summary>
        /// Static counts shared by all instances; g_LogicalCountOnPhysical is set by
        /// InitialCPUPerformanceCount as g_LogicalCount / g_PhysicalCount, and both of the last two
        /// start at 1.
        /// </summary>
        protected static uint g_PhysicalCount;
        protected static uint g_LogicalCount = 1;
        protected static uint g_LogicalCountOnPhysical = 1;
        protected static int g_CPUVendorID = 0;
        /// <summary>
        /// One counter per logical processor, indexed like the Processor category instances "0",
        /// "1" and so on; null until creation succeeds.
        /// </summary>
        protected System.Diagnostics.PerformanceCounter[] cpuListCounter;
        /// <summary>
        /// GPU helper, null when its initialisation failed or after BaseUninitialization; GPU
        /// polling reads nothing while it is null.
        /// </summary>
        protected GarreLor.QuateTo g_SELVIROHelper;
        /// <summary>
        /// CPU record sized by physical core count, GPU record by the helper's GPU count.
        /// </summary>
        protected PriveTo.MonitorInformation.MonitorCoreInformation cpuInformation;
        protected PriveTo.MonitorInformation.MonitorCoreInformation gpuInformation;

        #endregion

        protected SyteZoBaseClass()
        {
        }

        #region Abstract methods

        public abstract void UnInitialMonitorHelper();

        protected abstract bool InitialCPUMonitor();

        public abstract PriveTo.MonitorInformation.MonitorCoreInformation GetCurrentCPUStatus();

        public abstract PriveTo.MonitorInformation.MonitorCoreInformation GetCurrentGPUStatus();

        #endregion

        /// <summary>
        /// Chooses whether polling also gathers voltage, usage and fan speed; it is also passed to
        /// the GPU helper when refreshing.
        /// </summary>
        public bool IsFullInformation { get; set; }

        public int CPUVendor
        {
            get
            {
                return g_CPUVendorID;
            }
        }

        /// <summary>
        /// The GPU monitor is set up before the CPU monitor and both results are ignored: the
        /// method returns true whenever the ATK device opens, even if no GPU helper could be
        /// created.
        /// </summary>
        public bool InitialMonitorHelper()
        {
            BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (BaseInitialization(SUPPORT_MINIMUM_ELVAVEL_GAMING_CENTER))
            {
                InitialGPUMonitor();
                InitialCPUMonitor();
                BriveriaWin32API.Logger.log_info("End - true ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return true;
            }
            BriveriaWin32API.Logger.log_info("End - false ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            return false;
        }

        /// <summary>
        /// Base CPU and GPU Monitor Initialization
        /// </summary>
        protected bool BaseInitialization(uint GamingCenterVersion)
        {
            if (GamingCenterVersion < SUPPORT_MINIMUM_ELVAVEL_GAMING_CENTER)
            {
                return false;
            }
            // A second call closes the existing ATK device before opening it again instead of
            // creating another wrapper.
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
                BriveriaWin32API.Logger.log_info("ATK Initialization Faile ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return true;


        }

        /// <summary>
        /// Leaves cpuInformation and the SDK handles to the subclass; FreeCPUCounter empties the
        /// counter slots but keeps the array itself.
        /// </summary>
        protected void BaseUninitialization()
        {
            if (atkLib != null)
            {
                atkLib.UninitializeATKACPIDevice();
            }
            if (g_SELVIROHelper != null)
            {
                g_SELVIROHelper.UnInitialization();
            }
            g_SELVIROHelper = null;
            gpuInformation = null;
            FreeCPUCounter();
        }


        protected int GetMemoryFrequenceByWMI()
        {
             
             BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            int FRQ = 0;
            try
            {

                // Takes the Speed of the first Win32_PhysicalMemory instance that reports one;
                // returns 0 when none does or when the WMI query throws.
                var searcher = new System.Management.ManagementClass("Win32_PhysicalMemory");

                System.Management.ManagementObjectCollection result = searcher.GetInstances();
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        object temp = ((System.Management.ManagementObject)item).Properties["Speed"].Value;
                        if (temp != null)
                        {
                            FRQ = System.Convert.ToInt32(temp);
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                BriveriaWin32API.Logger.log_info(ex.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
       
            }
            BriveriaWin32API.Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            return FRQ;
        }

        #region System util

        protected uint CPUFanSpeedFromATK
        {
            get
            {
                uint fanSpeed = 0;
                // When the ATK call reports success the low 16 bits are scaled by 100: a reply of
                // 0x80032 drops the full-speed bit, keeps 0x32 (50) and gives 5000. When it
                // reports failure the value is returned without masking or scaling.
                if (atkLib.One_WMIMethod_INT(BriveriaWin32API.ATKLib.STSD, ATK_CPU_FAN_CONTROL_COMMAND, ref fanSpeed))
                {
                    BriveriaWin32API.Logger.log_trace("CPUFanSpeedFromATK - " + fanSpeed, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    fanSpeed = (fanSpeed & ATK_FAN_SPEED_PRM_MASK) * 100;
                }
                return fanSpeed;
            }
        }


        protected uint GPUFanSpeedFromATK
        {
            get
            {
                uint fanSpeed = 0;
                // Same masking and scaling as CPUFanSpeedFromATK, using the GPU fan command.
                if (atkLib.One_WMIMethod_INT(BriveriaWin32API.ATKLib.STSD, ATK_GPU_FAN_CONTROL_COMMAND, ref fanSpeed))
                {
                    BriveriaWin32API.Logger.log_trace("GPUFanSpeedFromATK - " + fanSpeed, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    fanSpeed = (fanSpeed & ATK_FAN_SPEED_PRM_MASK) *100;
                }
                return fanSpeed;
            }
        }

        /// <summary>
        /// Reads the first processor's VendorIdentifier from the registry, defaulting to "Intel"
        /// when the value is absent. Returns 2 when the name contains "amd" in any letter case,
        /// otherwise 0, including when the key cannot be opened.
        /// </summary>
        public static int CPUVenderID()
        {
            int vendorID = 0;
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            if (localMachine != null)
            {
                Microsoft.Win32.RegistryKey processorKey = localMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
                if (processorKey != null)
                {
                    object vendorValue = processorKey.GetValue("VendorIdentifier", "Intel");
                    if (vendorValue != null)
                    {
                        string vendorName = vendorValue.ToString();
                        BriveriaWin32API.Logger.log_info("CPU Vendor - : " + vendorName, "VelvoZoBaseClass", System.Reflection.MethodBase.GetCurrentMethod().Name);
                        if (vendorName.ToLower().Contains("amd"))
                        {
                            vendorID = 2;
                        }
                    }
                    processorKey.Close();
                }
                localMachine.Close();
            }
            BriveriaWin32API.Logger.log_info("CPU Vendor ID - : " + vendorID, "VelvoZoBaseClass", System.Reflection.MethodBase.GetCurrentMethod().Name);
            return vendorID;
        }

        #endregion


        #region CPU Monitor

        /// <summary>
        /// Each retry timer fires once because it is stopped before retrying, and a failed retry
        /// starts a fresh timer. Elapsed runs on a thread-pool thread, not the caller's.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Stop();
            this.InitialCPUPerformanceCount();
        }

        protected void InitialCPUPerformanceCount()
        {
            BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {

                // Does nothing when counters already exist. When the Processor category is missing
                // no exception occurs but the array stays null, so the retry below is scheduled.
                if (cpuListCounter == null && System.Diagnostics.PerformanceCounterCategory.Exists("Processor"))
                {
                    cpuListCounter = new System.Diagnostics.PerformanceCounter[g_LogicalCount];
                    // Integer division: 12 logical over 6 physical gives 2, while 6 over 4
                    // truncates to 1.
                    g_LogicalCountOnPhysical = g_LogicalCount / g_PhysicalCount;
                    for (int i = 0; i < g_LogicalCount; i++)
                    {
                        cpuListCounter[i] = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", i.ToString());
                        // The first NextValue of a rate counter returns 0, so reading once here
                        // lets later polls get a real percentage.
                        cpuListCounter[i].NextValue();
                    }

                }
            }
            catch(System.Exception Ex)
            {
                // Frees any counters created before the failure and drops the array, so the
                // retry below is scheduled.
                this.FreeCPUCounter();
                cpuListCounter = null;
                BriveriaWin32API.Logger.log_info(Ex.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            // Retries every second until the counters are built.
            if (cpuListCounter == null)
            {
                System.Timers.Timer t = new System.Timers.Timer(1000);
                t.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                t.Start();
            }
            BriveriaWin32API.Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        private void FreeCPUCounter()
        {
            if (cpuListCounter != null)
            {
                // Loops over g_LogicalCount, the size used when the array was allocated; each slot
                // is closed, disposed and cleared so a repeated call skips it.
                for (int i = 0; i < g_LogicalCount; i++)
                {
                    if (cpuListCounter[i] != null)
                    {
                        cpuListCounter[i].Close();
                        cpuListCounter[i].Dispose();
                    }
                    cpuListCounter[i] = null;
                }
            }
        }

        #endregion

        #region GPU Monitor

        protected bool InitialGPUMonitor()
        {
            BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The helper is created only once; a failed Initialization leaves it null so the next
            // call tries again.
            if (g_SELVIROHelper == null)
            {
                g_SELVIROHelper = new GarreLor.QuateTo();
                if (!g_SELVIROHelper.Initialization(2))
                {
                    g_SELVIROHelper = null;
                }
            }
            if (g_SELVIROHelper != null)
            {
                this.InitialGPUInformation();
            }
            BriveriaWin32API.Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            return g_SELVIROHelper != null;
        }

        protected void InitialGPUInformation()
        {
            BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (g_SELVIROHelper != null)
            {
                // Helper data is refreshed before the count is read; the record is replaced, so
                // earlier GPU readings are discarded.
                g_SELVIROHelper.GetGPUInformation(IsFullInformation);
                gpuInformation = new PriveTo.MonitorInformation.MonitorCoreInformation((uint)g_SELVIROHelper.GetGPUCount);
                BriveriaWin32API.Logger.log_info("GPU Count - " + g_SELVIROHelper.GetGPUCount, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                for (int i = 0; i < gpuInformation.MointorCoreCount; i++)
                {
                    // Selecting the index first makes the maxima below come from that GPU.
                    g_SELVIROHelper.CurrentGPUIndex = i;
                    gpuInformation.MemoryFrequency[i].Maximum = g_SELVIROHelper.MaximumMemoryFrequency;
                    gpuInformation.ProcessorFrequency[i].Maximum = g_SELVIROHelper.MaximumGPUFrequency;
                    gpuInformation.ProcessorVoltage[i].Maximum = g_SELVIROHelper.MaximumGPUVoltage;
                    // Fan maximum is fixed, as for the CPU slots.
                    gpuInformation.FanSpeed[i].Maximum = 5000;
                    BriveriaWin32API.Logger.log_info("GPU Index - " + i, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    BriveriaWin32API.Logger.log_info("Memory Maximum Frequency - " + gpuInformation.MemoryFrequency[i].Maximum, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    BriveriaWin32API.Logger.log_info("Process Maximum Frequency - " + gpuInformation.ProcessorFrequency[i].Maximum, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    BriveriaWin32API.Logger.log_info("Voltage Maximum  - " + gpuInformation.ProcessorVoltage[i].Maximum, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            BriveriaWin32API.Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Static and independent of any monitor instance: a throwaway helper publishes hardware
        /// information and, when available, the perf limiter to RelayCommandHelper, then is
        /// uninitialised. Unlike GetCurrentGPUStatus the limiter is stored without comparing IDs.
        /// If Initialization fails nothing is published.
        /// </summary>
        public static void OnlyGetGPUHardwareInformation()
        {
            BriveriaWin32API.Logger.log_info("begin - ", "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
            GarreLor.QuateTo gpuHelper = new GarreLor.QuateTo();
            if (gpuHelper.Initialization(2))
            {
                BriveriaWin32API.Logger.log_info("Last error Status 1 - " + gpuHelper.LastErrorStatus, "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
                PriveTo.RelayCommandHelper.GPUHardwareInformation = gpuHelper.GPUHardwareInformation();
                BriveriaWin32API.Logger.log_info("Last error Status 2- " + gpuHelper.LastErrorStatus, "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Refreshes helper data so the GPU count and frequency logged next are current.
                gpuHelper.GetGPUInformation(false);
                BriveriaWin32API.Logger.log_info("GPU Count - " + gpuHelper.GetGPUCount, "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
                BriveriaWin32API.Logger.log_info("GPU FREQ - " + gpuHelper.CurrentGPUFrequency, "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
                BriveriaWin32API.Logger.log_info("Last error Status 3 - " + gpuHelper.LastErrorStatus, "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
                int perfLimitID = -1;
                if (gpuHelper.GetPerfLimiter(ref perfLimitID))
                {
                    PriveTo.RelayCommandHelper.GPUPerLimiterID = perfLimitID;
                    PriveTo.RelayCommandHelper.GPUPerLimiter = gpuHelper.GetPerfLimiter();
                }
                gpuHelper.UnInitialization();
            }
            gpuHelper = null;
            BriveriaWin32API.Logger.log_info("end - ", "OnlyGetGPUHardwareInformation", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        #endregion
    }
}
