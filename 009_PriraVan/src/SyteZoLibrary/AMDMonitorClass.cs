/*
 * Reads CPU package telemetry through a native library found from a registry install path, and GPU
 * telemetry through g_SELVIROHelper, into MonitorCoreInformation objects. InitialCPUMonitor loads
 * the library, resolves its exports, opens a platform handle and sizes cpuInformation;
 * GetCurrentCPUStatus needs that handle and returns null until initialization succeeds. Each
 * status call fills one entry per package. Frequency and temperature are always copied, while
 * voltage, fan speed and usage are copied only when IsFullInformation is set.
 * UnInitialMonitorHelper closes the platform handle, frees the library and drops cpuInformation,
 * so a later status call needs a fresh initialization.
 */
using PriveTo.MonitorInformation;
using System;
using System.Runtime.InteropServices;

namespace PriraVan.SyteZoLibrary
{
    public class AMDMonitorClass : SyteZoBaseClass
    {
        /// <summary>
        /// Stdcall delegates for the library exports. Each export is bound at run time by name, so
        /// these signatures must match the native functions exactly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AMDCPUControl_NumberOFPhysicalCPU();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate bool AMDCPUControl_OpenAMDDll(ref IntPtr Platform);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AMDCPUControl_GetCPUStatus(IntPtr Platform, int NumPhyCPU, ref ASUSCPUInformationList CPUInformation);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void AMDCPUControl_CloseAMDDll(IntPtr Platform);

        /// <summary>
        /// With Pack = 1 the fields are laid out with no padding, seven ints followed by two Int16
        /// values, and the native side must write the same layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
        public struct ASUSCPUInformation
        {
            public int CurrentFrequency;
            public int CurrentMemoryFrequency;
            public int Voltage;
            public int MaximumFrequency;
            public int MaximumMemoryFrequency;
            public int MaximumVoltage;
            public int FanSpeed;
            public Int16 Usage;
            public Int16 Temp;
        }

        /// <summary>
        /// The 64 entries are stored inline after Count, so the struct has a fixed size and at most
        /// 64 packages can be reported.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
        public struct ASUSCPUInformationList
        {
            public int Count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public ASUSCPUInformation[] Data;
        }

        /// <summary>
        /// Nonzero only while the library is loaded; both failed initialization and
        /// UnInitialMonitorHelper reset it to zero.
        /// </summary>
        private IntPtr g_LibraryHandle = IntPtr.Zero;
        private AMDCPUControl_GetCPUStatus pGetCPUStatus;
        private AMDCPUControl_OpenAMDDll pOpenDll;
        private AMDCPUControl_CloseAMDDll pCloseDll;
        /// <summary>
        /// Reused on every GetCurrentCPUStatus call and overwritten in place by the native
        /// GetCPUStatus call.
        /// </summary>
        private ASUSCPUInformationList InformationList;

        private IntPtr pInformationList = IntPtr.Zero;
        /// <summary>
        /// Set by OpenDLL and passed to GetCPUStatus and CloseDLL; zero means no platform is open,
        /// and GetCurrentCPUStatus then returns null.
        /// </summary>
        private IntPtr pPlatform = IntPtr.Zero;
        /// <summary>
        /// Read once during initialization and used when the library reports a memory frequency of
        /// 0.
        /// </summary>
        private int SystemMemFreq = 0;

        public AMDMonitorClass() : base() { g_CPUVendorID = 2; }

        /// <summary>
        /// Opens the 64-bit registry view whatever the process bitness, and returns the
        /// InstalledDir value. If the key or the value is missing, it returns an empty string.
        /// </summary>
        private String GetAMDPath()
        {
            string installDir = string.Empty;
            Microsoft.Win32.RegistryKey local = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);

            if (local != null)
            {
                Microsoft.Win32.RegistryKey key = local.OpenSubKey(@"SOFTWARE\BRIVERIA\ELVAVEL CPU Control", false);
                if (key != null)
                {
                    installDir = (string)key.GetValue("InstalledDir", string.Empty);
                    key.Close();
                }
            }
            return installDir;
        }

        protected override bool InitialCPUMonitor()
        {
            string _path = GetAMDPath();
            if (!String.IsNullOrEmpty(_path))
            {
                // The registry value is joined by plain concatenation, so it has to end with a
                // path separator for "x64" to become a subfolder. SetDllDirectory then lets the
                // library's own dependencies load from that folder.
                _path += "x64";
                BriveriaWin32API.Kernel32.SetDllDirectory(_path);
                _path += @"\ROGAMDCPULibrary.dll";

                g_LibraryHandle = BriveriaWin32API.Kernel32.LoadLibrary(_path);
            }

            if (g_LibraryHandle == IntPtr.Zero)
            {
                return false;
            }

            // Exports are resolved as a chain in which each step runs only when the step before it
            // succeeded: the package count, then OpenDLL, which must also return true, then
            // GetCPUStatus, then CloseDLL.
            AMDCPUControl_NumberOFPhysicalCPU pNumOfPhysicalCPU = (AMDCPUControl_NumberOFPhysicalCPU)BriveriaWin32API.Kernel32.GetFunctionAddress(g_LibraryHandle, "NumberOFPhysicalCPU", typeof(AMDCPUControl_NumberOFPhysicalCPU));
            if (pNumOfPhysicalCPU != null)
            {
                g_PhysicalCount = (uint)pNumOfPhysicalCPU();

                pOpenDll = (AMDCPUControl_OpenAMDDll)BriveriaWin32API.Kernel32.GetFunctionAddress(g_LibraryHandle, "OpenDLL", typeof(AMDCPUControl_OpenAMDDll));
                if (!pOpenDll(ref pPlatform))
                {
                    pOpenDll = null;
                }
            }

            if (pOpenDll != null)
            {
                pGetCPUStatus = (AMDCPUControl_GetCPUStatus)BriveriaWin32API.Kernel32.GetFunctionAddress(g_LibraryHandle, "GetCPUStatus", typeof(AMDCPUControl_GetCPUStatus));
            }

            if (pGetCPUStatus != null)
            {
                pCloseDll = (AMDCPUControl_CloseAMDDll)BriveriaWin32API.Kernel32.GetFunctionAddress(g_LibraryHandle, "CloseDLL", typeof(AMDCPUControl_CloseAMDDll));
            }

            // A missing CloseDLL (including any earlier break in the chain) clears every delegate
            // and frees the library, so no partly bound state is left behind.
            if (pCloseDll == null)
            {
                pCloseDll = null;
                pOpenDll = null;
                pGetCPUStatus = null;
                pNumOfPhysicalCPU = null;
                BriveriaWin32API.Kernel32.FreeLibrary(g_LibraryHandle);
                g_LibraryHandle = IntPtr.Zero;
            }

            if (pCloseDll != null)
            {
                // Logical processors per package are found by integer division. For example, 16
                // logical over 2 packages gives 8, and 12 over 5 gives 2 with the remainder
                // dropped. If the library reports 0 packages, one entry per logical processor is
                // used instead, and g_LogicalCountOnPhysical is left unchanged.
                g_LogicalCount = (uint)Environment.ProcessorCount;
                if (g_PhysicalCount <= 0)
                {
                    g_PhysicalCount = g_LogicalCount;
                }
                else
                {
                    g_LogicalCountOnPhysical = g_LogicalCount / g_PhysicalCount;
                }

                cpuInformation = new MonitorCoreInformation(g_PhysicalCount);

                InitialCPUPerformanceCount();
                SystemMemFreq = GetMemoryFrequenceByWMI();

                // Fixed display ranges are given to every package entry; the live values are
                // filled in later by GetCurrentCPUStatus.
                for (int index = 0; index < g_PhysicalCount; index++)
                {
                    cpuInformation.FanSpeed[index].Maximum = 5000;
                    cpuInformation.ProcessorFrequency[index].Maximum = 4000;
                    cpuInformation.ProcessorFrequency[index].Minimum = 0;
                    cpuInformation.ProcessorVoltage[index].Maximum = 3000f;
                    cpuInformation.ProcessorVoltage[index].Minimum = 0.000f;
                    cpuInformation.MemoryFrequency[index].Maximum = 3000;
                    cpuInformation.MemoryFrequency[index].Minimum = 0;
                }

                pInformationList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ASUSCPUInformationList)));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base uninitialization runs first. CloseDLL is called only for an open platform
        /// handle, and then the library is freed, so nothing can reach the native code after this
        /// point.
        /// </summary>
        public override void UnInitialMonitorHelper()
        {
            BaseUninitialization();

            if (pPlatform != IntPtr.Zero)
            {
                pCloseDll(pPlatform);
            }
            pPlatform = IntPtr.Zero;
            pGetCPUStatus = null;
            pCloseDll = null;
            pOpenDll = null;

            if (g_LibraryHandle != IntPtr.Zero)
            {
                BriveriaWin32API.Kernel32.FreeLibrary(g_LibraryHandle);
            }
            g_LibraryHandle = IntPtr.Zero;

            cpuInformation = null;
        }

        /// <summary>
        /// If g_SELVIROHelper is null, gpuInformation is returned as it is, and it may be null.
        /// Otherwise it is built lazily on first use and then refreshed from the helper on every
        /// call.
        /// </summary>
        public override MonitorCoreInformation GetCurrentGPUStatus()
        {
            if (g_SELVIROHelper != null)
            {
                g_SELVIROHelper.GetGPUInformation(IsFullInformation);

                if (gpuInformation == null)
                {
                    InitialGPUInformation();
                }

                // The GPU fan speed is read from the firmware once per call, and the same value is
                // copied to every GPU entry. It stays 0 unless full information is requested.
                UInt32 GPUFanSpeed = 0;

                if (IsFullInformation)
                {
                    GPUFanSpeed = GPUFanSpeedFromATK;
                }

                for (int index = 0; index < gpuInformation.MointorCoreCount; index++)
                {
                    gpuInformation.MemoryFrequency[index].Current = Convert.ToInt32(g_SELVIROHelper.CurrentMemoryrequency);
                    BriveriaWin32API.Logger.log_info("GPUMemoryFrequency - " + gpuInformation.MemoryFrequency[index].Current.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    gpuInformation.MemoryFrequency[index].Maximum = g_SELVIROHelper.MaximumMemoryFrequency;

                    // Math.Abs turns a negative frequency reading into a positive one, so -1200 is
                    // reported as 1200.
                    gpuInformation.ProcessorFrequency[index].Current = Math.Abs(g_SELVIROHelper.CurrentGPUFrequency);
                    BriveriaWin32API.Logger.log_info("GPUFrequency - " + gpuInformation.ProcessorFrequency[index].Current.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    gpuInformation.ProcessorFrequency[index].Maximum = g_SELVIROHelper.MaximumGPUFrequency;

                    gpuInformation.Temp[index] = (short)g_SELVIROHelper.Temperature;
                    BriveriaWin32API.Logger.log_info("GPUTemp - " + gpuInformation.Temp[index].ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    if (IsFullInformation)
                    {
                        gpuInformation.Usage[index] = g_SELVIROHelper.Usage;

                        gpuInformation.ProcessorVoltage[index].Current = g_SELVIROHelper.Voltage;
                        gpuInformation.ProcessorVoltage[index].Maximum = g_SELVIROHelper.MaximumGPUVoltage;

                        gpuInformation.FanSpeed[index].Current = GPUFanSpeed;
                    }
                }
            }
            return gpuInformation;
        }

        public override MonitorCoreInformation GetCurrentCPUStatus()
        {
            if (pGetCPUStatus == null || pPlatform == IntPtr.Zero)
            {
                return null;
            }

            // The native call fills InformationList for g_PhysicalCount packages. A reported Count
            // of 0 makes the whole call return null and leaves cpuInformation unchanged.
            pGetCPUStatus(pPlatform, (int)g_PhysicalCount, ref InformationList);
            if (InformationList.Count == 0 || InformationList.Data == null)
            {
                return null;
            }

            UInt32 CPUFanSpeed = 0;

            if (IsFullInformation)
            {
                CPUFanSpeed = CPUFanSpeedFromATK;
            }

            for (int index = 0; index < cpuInformation.MointorCoreCount; index++)
            {
                // A memory frequency of 0 from the library is replaced with the WMI value read
                // during initialization.
                cpuInformation.MemoryFrequency[index].Current = InformationList.Data[index].CurrentMemoryFrequency;

                if (cpuInformation.MemoryFrequency[index].Current == 0)
                {
                    cpuInformation.MemoryFrequency[index].Current = SystemMemFreq;
                }

                cpuInformation.ProcessorFrequency[index].Current = Math.Abs(InformationList.Data[index].CurrentFrequency);
                BriveriaWin32API.Logger.log_info("CPUFrequency - " + cpuInformation.ProcessorFrequency[index].Current.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                cpuInformation.Temp[index] = InformationList.Data[index].Temp;
                BriveriaWin32API.Logger.log_info("CPUTemp - " + cpuInformation.Temp[index].ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                if (IsFullInformation)
                {
                    cpuInformation.ProcessorVoltage[index].Current = InformationList.Data[index].Voltage;
                    cpuInformation.FanSpeed[index].Current = CPUFanSpeed;

                    float totalValue = 0;
                    uint coreIndex = 0;
                    // Logical processors are assigned to packages in consecutive blocks. With 8
                    // per package, package 1 sums indices 8 through 15, and any index at or past
                    // g_LogicalCount is skipped.
                    for (uint SubIndex = 0; SubIndex < g_LogicalCountOnPhysical; SubIndex++)
                    {
                        coreIndex = (UInt32)((index * g_LogicalCountOnPhysical) + SubIndex);
                        if (coreIndex < g_LogicalCount)
                        {
                            totalValue += cpuListCounter[(int)coreIndex].NextValue();
                        }
                    }

                    // The sum is divided by the logical processors per package and rounded to two
                    // decimals, e.g. a total of 150.456 over two gives 75.23. A result over 100 is
                    // reported as 0.
                    cpuInformation.Usage[index] = (float)(Math.Round((totalValue / (double)Math.Max(1u, g_LogicalCountOnPhysical)) * 100) / 100);
                    if (cpuInformation.Usage[index] > 100)
                    {
                        cpuInformation.Usage[index] = 0;
                    }

                    BriveriaWin32API.Logger.log_info("Usage - " + cpuInformation.Usage[index].ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }

            return cpuInformation;
        }
    }
}
