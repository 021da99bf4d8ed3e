/*
 * Fills the shared CPU and GPU monitoring records for the Intel path. InitialCPUMonitor is called
 * through the base class's InitialMonitorHelper after the ATK device and GPU helper are set up; it
 * opens the overclocking SDK, reads core counts, starts per-thread usage counters and copies
 * sensor ranges into one slot per physical core. The two Get methods are then polled to overwrite
 * each slot's Current values from the SDK monitors, the GPU helper, the ATK fan query and the
 * performance counters. UnInitialMonitorHelper releases the base resources and drops the SDK
 * handles and the CPU record, after which CPU polling recreates an empty record and skips every
 * reading.
 */
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.ServiceInfo;


namespace PriraVan.SyteZoLibrary
{
    public class IntelMonitorClass : SyteZoBaseClass
    {

        #region class data decleird

        /// <summary>
        /// SDK handles set by InitialCPUMonitor; monitors stays null before that and after
        /// UnInitialMonitorHelper, which makes GetCurrentCPUStatus skip its readings.
        /// </summary>
        IServiceInfoLibrary serviceInfo = null;
        IMonitoringLibrary monitors = null;
        IIntelOverclockingLibrary theSdk = null;

        #endregion

        #region Class Constructor

        public IntelMonitorClass()
            : base()
        {
            // Writes the static vendor field shared by every monitor instance, so CPUVendor on any
            // instance reads 0 until something writes the field again.
            g_CPUVendorID = 0;
        }

        #endregion


        #region Baseclass method

        /// <summary>
        /// Order matters here: the core counts must be read before MonitorCoreInformation is sized
        /// and before InitialCPUPerformanceCount, which derives g_LogicalCountOnPhysical from them,
        /// and the trace after it logs that derived value. Returns true whenever it reaches the
        /// end; nothing here catches an exception from the SDK.
        /// </summary>
        protected override bool InitialCPUMonitor()
        {
            BriveriaWin32API.Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            theSdk = new IntelOverclockingLibrary();
            serviceInfo = theSdk.SystemInfoLib;
              
            serviceInfo.Initialize();
            g_PhysicalCount = serviceInfo.Processor.GetPhysicalCpuCoreCount();
            g_LogicalCount = serviceInfo.Processor.GetLogicalCpuCoreCount();
            cpuInformation = new PriveTo.MonitorInformation.MonitorCoreInformation(g_PhysicalCount);
            InitialCPUPerformanceCount();
            BriveriaWin32API.Logger.log_trace("Get SystemInfo - " + g_PhysicalCount.ToString() + " - " + g_LogicalCount.ToString() + " - " + g_LogicalCountOnPhysical.ToString() , this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            monitors = theSdk.MonitoringLib;
            monitors.Initialize();
            // Every physical core gets the same ranges because the whole monitor list is scanned
            // again for each slot; monitors with other IDs are ignored.
            for (int i = 0; i < (int)g_PhysicalCount; i++)
            {
                // The fan maximum is fixed rather than taken from a sensor.
                cpuInformation.FanSpeed[i].Maximum = 5000;
                foreach (ClientMonitor sensor1 in monitors.GetAvailableMonitors())
                {
                    switch (sensor1.Id)
                    {
                        case PROCESSOR_ID_PROCESSOR_FREQUENCY:
                            // The frequency maximum is fixed at 5000 while the minimum comes from
                            // the sensor scaled by 1000, the same factor GetCurrentCPUStatus
                            // applies to the current value, so a minimum of 0.8 becomes 800.
                            cpuInformation.ProcessorFrequency[i].Maximum = 5000;
                            cpuInformation.ProcessorFrequency[i].Minimum = (int)(sensor1.Minimum * 1000);
                            break;
                        case PROCESSOR_ID_MEMORY_FREQUENCY:
                            // Memory frequency is copied unscaled, matching the unscaled current
                            // reading in GetCurrentCPUStatus; Decimal.ToInt32 drops any fraction.
                            cpuInformation.MemoryFrequency[i].Maximum = System.Decimal.ToInt32(sensor1.Maximum) ;
                            cpuInformation.MemoryFrequency[i].Minimum = System.Decimal.ToInt32(sensor1.Minimum) ;


                            BriveriaWin32API.Logger.log_info("PROCESSOR_ID_MEMORY_FREQUENCY - " + sensor1.Maximum, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            break;
                        case VOLTAGES_ID_PROCESS_CORE_VOLTAGE:
                            // Voltage limits are scaled by 1000 like the current voltage reading,
                            // so 1.35 becomes 1350.
                            cpuInformation.ProcessorVoltage[i].Maximum = (float)(sensor1.Maximum * 1000);
                            cpuInformation.ProcessorVoltage[i].Minimum = (float)(sensor1.Minimum * 1000);
                            break;
                    }
                }
            }

            BriveriaWin32API.Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// Releases ATK, the GPU helper and the counters through BaseUninitialization before
        /// dropping the SDK handles; InitialMonitorHelper must run again before readings come back.
        /// </summary>
        public override void UnInitialMonitorHelper()
        {

            this.BaseUninitialization();
            this.monitors = null;
            this.serviceInfo = null;
            this.cpuInformation = null;
        }

        public override PriveTo.MonitorInformation.MonitorCoreInformation GetCurrentGPUStatus()
        {
            // With no GPU helper (its initialisation failed or the monitor was uninitialised)
            // nothing is read and the existing record, possibly null, is returned.
            if (g_SELVIROHelper != null)
            {
                // Refreshes the helper's data before any property is read; IsFullInformation tells
                // it whether the extended values are wanted.
                g_SELVIROHelper.GetGPUInformation(IsFullInformation);
                // Rebuilds the record if it was never built or was cleared; InitialGPUInformation
                // also sizes it to the current GPU count.
                if (gpuInformation == null)
                {
                    this.InitialGPUInformation();
                }

                // The ATK fan value is read once and written to every GPU slot; without full
                // information it stays 0 and is not written.
                uint ATK_Fan_Speed = 0;
                if (IsFullInformation)
                {
                    ATK_Fan_Speed = this.GPUFanSpeedFromATK;
                }

                for (int i = 0; i < gpuInformation.MointorCoreCount; i++)
                {
                    // Selecting the index first makes the helper's following properties report
                    // that GPU.
                    g_SELVIROHelper.CurrentGPUIndex = i;
                    gpuInformation.MemoryFrequency[i].Current = System.Convert.ToInt32(g_SELVIROHelper.CurrentMemoryrequency);
                    BriveriaWin32API.Logger.log_info("GPUMemoryFrequency - " + gpuInformation.MemoryFrequency[i].Current, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    gpuInformation.MemoryFrequency[i].Maximum = g_SELVIROHelper.MaximumMemoryFrequency;
                    // Math.Abs turns a negative frequency reading into a positive one.
                    gpuInformation.ProcessorFrequency[i].Current = System.Math.Abs(g_SELVIROHelper.CurrentGPUFrequency);
                    BriveriaWin32API.Logger.log_info("GPUFrequency - " + gpuInformation.ProcessorFrequency[i].Current, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    gpuInformation.ProcessorFrequency[i].Maximum = g_SELVIROHelper.MaximumGPUFrequency;
                    gpuInformation.Temp[i] = (short)g_SELVIROHelper.Temperature;
                    BriveriaWin32API.Logger.log_info("GPUTemp - " + gpuInformation.Temp[i], this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    if (IsFullInformation)
                    {
                        gpuInformation.ProcessorVoltage[i].Current = g_SELVIROHelper.Voltage;
                        
                        gpuInformation.Usage[i] = g_SELVIROHelper.Usage;
                        gpuInformation.FanSpeed[i].Current = ATK_Fan_Speed;
                    }
                }
                // The shared limiter text is fetched again only when the reported limiter ID
                // changes, so repeated polls with the same ID leave RelayCommandHelper untouched.
                int g_perfLimitID = -1;
                if (g_SELVIROHelper.GetPerfLimiter(ref g_perfLimitID))
                {
                    BriveriaWin32API.Logger.log_info("GetPerfLimiter - " + g_perfLimitID, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    if (PriveTo.RelayCommandHelper.GPUPerLimiterID != g_perfLimitID)
                    {
                        PriveTo.RelayCommandHelper.GPUPerLimiterID = g_perfLimitID;
                        PriveTo.RelayCommandHelper.GPUPerLimiter = g_SELVIROHelper.GetPerfLimiter();
                    }
                }
            }
            return gpuInformation;
        }


  
        public override PriveTo.MonitorInformation.MonitorCoreInformation GetCurrentCPUStatus()
        {
            // Recreated after UnInitialMonitorHelper cleared it, so callers get a record rather
            // than null; without monitors it comes back with no readings.
            if (cpuInformation == null)
            {

                cpuInformation = new PriveTo.MonitorInformation.MonitorCoreInformation(g_PhysicalCount);
            }
            if (monitors != null)
            {
                uint ATK_Fan_Speed = 0;
                if (IsFullInformation)
                {
                    ATK_Fan_Speed = this.CPUFanSpeedFromATK;
                }
                
                for (int i = 0; i < (int)cpuInformation.MointorCoreCount; i++)
                {
                    // Memory and processor frequency are package-wide readings copied into each
                    // core slot; processor frequency is scaled by 1000 and made non-negative.
                    cpuInformation.MemoryFrequency[i].Current = (int)monitors.GetValue(PROCESSOR_ID_MEMORY_FREQUENCY);
                    BriveriaWin32API.Logger.log_info("MemoryFrequency - " + cpuInformation.MemoryFrequency[i].Current, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    cpuInformation.ProcessorFrequency[i].Current = System.Math.Abs((int)(monitors.GetValue(PROCESSOR_ID_PROCESSOR_FREQUENCY) * 1000));
                    BriveriaWin32API.Logger.log_info("CPUFrequency - " + cpuInformation.ProcessorFrequency[i].Current, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // Core temperatures use consecutive IDs from the base, so core 2 reads ID 7 +
                    // 2 = 9.
                    cpuInformation.Temp[i] = (short)(monitors.GetValue(PROCESSOR_ID_CPU_CORE_TEMPERATURE_BASE + (uint)i));
                    BriveriaWin32API.Logger.log_info("CPUTemp - " + cpuInformation.Temp[i], this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    if (IsFullInformation)
                    {
                        cpuInformation.ProcessorVoltage[i].Current = (float)(monitors.GetValue(VOLTAGES_ID_PROCESS_CORE_VOLTAGE) * 1000);
                        cpuInformation.FanSpeed[i].Current = ATK_Fan_Speed;

                        float cpu_usage = 0.0f; ;
                        uint cpu_index = 0;
                        // Sums the % Processor Time counters of the logical processors taken to
                        // belong to core i, numbered consecutively: with 8 logical and 4 physical
                        // (2 per core), core 1 reads counters 2 and 3. The bound check skips
                        // indices at or beyond the logical count.
                        for (uint search_thread = 0; search_thread < g_LogicalCountOnPhysical; search_thread++)
                        {
                            cpu_index = (uint)i * g_LogicalCountOnPhysical + search_thread;
                            if (cpu_index < g_LogicalCount)
                            {
                                cpu_usage += cpuListCounter[cpu_index].NextValue();
                            }
                        }
                        // Averages over the threads per core and rounds to two decimals: 79.75 / 2
                        // = 39.875, times 100 is 3987.5, Math.Round's default to-even rule gives
                        // 3988, so 39.88.
                        cpuInformation.Usage[i] = (float)(System.Math.Round(cpu_usage / (double)g_LogicalCountOnPhysical * 100) / 100);
                        // An average above 100 is reported as 0 instead.
                        if (cpuInformation.Usage[i] > 100)
                        {
                            cpuInformation.Usage[i] = 0;
                        }
                        BriveriaWin32API.Logger.log_info("Usage - " + cpuInformation.Usage[i], this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }

                }

            }
            return cpuInformation;
        }

        #endregion
    }
}
