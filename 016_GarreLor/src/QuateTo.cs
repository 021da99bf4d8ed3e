using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using static BriveriaWin32API.Logger;
using PriveTo.SELVIROInformation;

namespace GarreLor
{
    /// <summary>
    /// Define GPU adapter V0 low-level API  
    /// </summary>
    interface IQuateTo
    {
        /// <summary>
        /// Create instance of corresponding vendor 
        /// </summary>
        /// <returns>true- Success, false- Failed</returns>
        bool Initialization();
        
        /// <summary>
        /// Release allocated memory
        /// </summary>
        void Free();

        /// <summary>
        /// Initial corresondping vendor's component or provide the specific kernal routine handle 
        /// </summary>
        /// <param name="GamngCenterVersion">The version of Gaming Center</param>
        /// <param name="VendorID">Follow the vendor id</param>
        /// <remarks>
        /// VendorID:
        /// 1: AMD
        /// 2: NVIDIA
        /// 3: Intel
        /// </remarks>
        /// <returns>true- Success, false- Failed</returns>
        bool InitalFunction(uint GamngCenterVersion, int VendorID);

        /// <summary>
        /// Return the device node on current system
        /// </summary>
        string GPUHardwareInformation();

        /// <summary>
        /// Get the current GPU information
        /// </summary>
        /// <param name="briveriaGPUInformation">[Out] GPU information</param>
        /// <param name="IsFullInformation"><c>true</c> if need return full information; <c>false</c> the fast mode.</param>
        bool GetGPUInformation(ref ASUSGPUInformationList briveriaGPUInformation, bool IsFullInformation);

        /// <summary>
        /// Allow to request the current limitation
        /// </summary>
        string GetPerfLimiter();

        /// <summary>
        /// Allow to request the current limitation
        /// </summary>
        bool GetPerfLimiter(ref int ProlicyID);

        /// <summary>
        /// Get the tuning range 
        /// </summary>
        /// <param name="briveriaGPUTuningRang">[Out] Returns the Tuning features' ranage </param>
        int GetTuningRange(ref ASUSGPUTuningRange briveriaGPUTuningRang);

        /// <summary>
        /// Current Tuning values
        /// </summary>
        /// <param name="briveriaGPUCurrentTuning">[Out] Current tuning information</param>
        /// <returns>0: Success,otherwise is error code</returns>
        int CurrentTuningValues(ref ASUSGPUCurrentTuning briveriaGPUCurrentTuning);

        /// <summary>
        /// Configures the tuning value
        /// </summary>
        /// <param name="ProcessorClockOffset">GPU Frequency</param>
        /// <param name="MemoryClockOffset">Memory Frequency</param>
        /// <param name="VoltageOffset">Voltage</param>
        /// <returns>0: Success,otherwise is error code</returns>
        /// <remarks>Call this function to changs the tuning configurations</remarks>
        int ConfigureTuningValue(int ProcessorClockOffset, int MemoryClockOffset, int VoltageOffset);

        /// <summary>
        /// Get the last error code
        /// </summary>
        int LastErrorStatus();
    }

    /// <summary>
    /// Picks the vendor backend at Initialization and caches GPU information, tuning range and
    /// current tuning values for the selected adapter. Call Initialization before any other member,
    /// and call UnInitialization to release the backend.
    /// </summary>
    public class QuateTo
    {
        /// <summary>
        /// These caches are passed by ref to the backend, which fills them; the public properties
        /// only read them.
        /// </summary>
        private ASUSGPUTuningRange briveriaGPUTuningRange = new ASUSGPUTuningRange();
        private ASUSGPUCurrentTuning briveriaGPUCurrentTuning = new ASUSGPUCurrentTuning();
        private ASUSGPUInformationList briveriaGPUInformation = new ASUSGPUInformationList();
        private IQuateTo g_GPUHelper = null;
        /// <summary>
        /// Index into briveriaGPUInformation.GPUInformation. It changes only through the
        /// CurrentGPUIndex setter, which bounds-checks it.
        /// </summary>
        private int SelectGPUIndex = 0;
        /// <summary>
        /// Vendor code from GetDisplayVendor: 1 AMD, 2 NVIDIA, 3 Intel. It stays 0 until
        /// Initialization has read it.
        /// </summary>
        private int DisplayAdapterVendor = 0;

        public QuateTo()
        {
        }

        ~QuateTo()
        {
            // Runs on the finalizer thread when UnInitialization was never called, so the backend
            // is still freed.
            UnInitialization();
        }

        /// <summary>
        /// Creates the specify vendor's class instance.
        /// </summary>
        /// <param name="CurrentGamingCenterVersion">The current gaming center version.</param>
        public bool Initialization(uint CurrentGamingCenterVersion)
        {
            log_info("Begin -  ", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool runResult = false;
            // The C++ helper is created first for every vendor because GetDisplayVendor exists
            // only on GPUCPlusClass; it acts as the probe that decides which backend stays.
            g_GPUHelper = new GPUCPlusClass();

            runResult = g_GPUHelper.Initialization();
            if (runResult == true)
            {
                // The result is reset after the probe succeeds so that only a successful
                // vendor-specific initialization can make the method return true.
                runResult = false;
                DisplayAdapterVendor = ((GPUCPlusClass)g_GPUHelper).GetDisplayVendor();
                log_info("DisplayAdapterVendor -  " + DisplayAdapterVendor.ToString(), GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                switch (DisplayAdapterVendor)
                {
                    case 1: // AMD
                    case 2: // NVIDIA
                        runResult = g_GPUHelper.InitalFunction(CurrentGamingCenterVersion, DisplayAdapterVendor);
                        break;
                    case 3: // Intel
                        // Intel is served by GPUCSharpClass, so the probing C++ helper is freed
                        // before the field is replaced; otherwise nothing would release it.
                        g_GPUHelper.Free();
                        g_GPUHelper = new GPUCSharpClass();
                        runResult = g_GPUHelper.InitalFunction(CurrentGamingCenterVersion, DisplayAdapterVendor);
                        // Ignore the Open Driver OC failed case.
                        runResult = true;
                        break;
                    // For any other vendor code the probing helper stays assigned and the method
                    // returns false; methods that only check g_GPUHelper for null still reach it.
                    default:
                        break;
                }
            }


            log_info("End -  " + runResult.ToString(), GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

            return runResult;
        }

        /// <summary>
        /// Release allocated memory
        /// </summary>
        public void UnInitialization()
        {
            if (g_GPUHelper != null)
            {
                g_GPUHelper.Free();
            }

            // The field is cleared after Free so that a second call, or the finalizer after an
            // explicit call, does not free the same helper twice.
            g_GPUHelper = null;
        }

        /// <summary>
        /// Queries the current GPU information
        /// </summary>
        /// <param name="IsFullInformation">if set to <c>true</c> get the full GPU information; otherwise, <c>false</c>.</param>
        /// <returns>true: Success; false: Failed</returns>
        public bool GetGPUInformation(bool IsFullInformation)
        {
            // Requires a successful Initialization first, because g_GPUHelper is dereferenced here
            // without a null check. On success the backend fills briveriaGPUInformation, which
            // sets GetGPUCount and the range accepted by CurrentGPUIndex.
            return g_GPUHelper.GetGPUInformation(ref briveriaGPUInformation, IsFullInformation);
        }

        public string GetPerfLimiter()
        {
            if (g_GPUHelper != null)
            {
                return g_GPUHelper.GetPerfLimiter();
            }

            // An empty string means no backend has been created.
            return String.Empty;
        }


        public bool GetPerfLimiter(ref int ProfileID)
        {
            if (g_GPUHelper != null)
            {
                return g_GPUHelper.GetPerfLimiter(ref ProfileID);
            }

            // Returns false when no backend exists; ProfileID is then left unchanged.
            return false;
        }

        public int LastErrorStatus
        {
            get 
            { 
                if(g_GPUHelper != null)
                {
                    return g_GPUHelper.LastErrorStatus();
                }

                // Fixed code reported when no backend helper exists, either before Initialization
                // or after UnInitialization.
                return 0x0001E240;
            }
        }

        public string GPUHardwareInformation()
        {
            if (g_GPUHelper != null)
            {
                return g_GPUHelper.GPUHardwareInformation();
            }

            return String.Empty;

        }
        /// <summary>
        /// Return the GPU unit number
        /// </summary>
        public int GetGPUCount
        {
            get { return briveriaGPUInformation.Count; }
        }

        /// <summary>
        /// Gets / Sets the current GPU index.
        /// </summary>
        public int CurrentGPUIndex
        {
            get { return SelectGPUIndex; }
            set
            {
                // An out-of-range index is ignored and the previous selection is kept. The bound
                // is the count from the last GetGPUInformation call, so with no data yet every
                // value is rejected.
                if (value >= 0 && value < briveriaGPUInformation.Count)
                {
                    SelectGPUIndex = value;
                }
            }
        }

        /// <summary>
        /// Provide the maximum of GPU frequency
        /// </summary>
        public int MaximumGPUFrequency
        {
            get
            {
                // -1 means no GPU data has been read yet. Callers must call GetGPUInformation to
                // refresh these values; each property reads only the cached list.
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].MaximumGPUFrequency;
                }
                return -1;
            }
        }

        /// <summary>
        /// Provide the maximum of Memory frequency
        /// </summary>
        public int MaximumMemoryFrequency
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].MaximumMemoryFrequency;
                }
                return -1;
            }
        }

        /// <summary>
        /// Provide the current GPU frequency
        /// </summary>
        public int CurrentGPUFrequency
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].CurrentGPUFrequency;
                }
                return -1;
            }
        }

        /// <summary>
        /// Provide the current memory frequency
        /// </summary>
        public int CurrentMemoryrequency
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].CurrentMemoryFrequency;
                }
                return -1;
            }
        }

        /// <summary>
        /// Provide the voltage data
        /// </summary>
        public int Voltage
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].GPUVoltage;
                }
                return -1;
            }
        }

        /// <summary>
        /// Return the maximum voltage data
        /// </summary>
        public int MaximumGPUVoltage
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].MaximumGPUVoltage;
                }
                return -1;
            }
        }

        /// <summary>
        /// Return the GPU usage
        /// </summary>
        public int Usage
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].GPUUsage;
                }
                return -1;
            }
        }

        /// <summary>
        /// Return the fan speed of the graphics card
        /// </summary>
        public int FanSpeed
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].FanSpeed;
                }
                return -1;
            }
        }

        /// <summary>
        /// Return the temperature of the graphics card
        /// </summary>
        public int Temperature
        {
            get
            {
                if (briveriaGPUInformation.Count > 0)
                {
                    return briveriaGPUInformation.GPUInformation[SelectGPUIndex].GPUTemp;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets the GPU tuning stepping information
        /// </summary>
        public bool GetTuningRange()
        {
            if (g_GPUHelper != null)
            {
                // The backend reports 0 for success; any other code collapses to false here, and
                // the detail is left for LastErrorStatus.
                if (g_GPUHelper.GetTuningRange(ref briveriaGPUTuningRange) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool CurrentTuningValues()
        {
            if (g_GPUHelper != null)
            {
                // On success briveriaGPUCurrentTuning is refreshed; the offset properties below
                // read only this cached copy.
                if (g_GPUHelper.CurrentTuningValues(ref briveriaGPUCurrentTuning) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ConfigureTuningValue(int ProcessorClockOffset, int MemoryClockOffset, int VoltageOffset)
        {
            if (g_GPUHelper != null)
            {
                if (g_GPUHelper.ConfigureTuningValue(ProcessorClockOffset, MemoryClockOffset,
                    VoltageOffset) == 0)
                {
                    // Returns true only when the backend reports 0 for all three offsets applied
                    // together.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the three-argument overload, this one always sends a voltage offset of 0 and
        /// returns the backend's raw code instead of a bool. It returns -123 when no backend
        /// exists.
        /// </summary>
        public int ConfigureTuningValue(int ProcessorClockOffset, int MemoryClockOffset)
        {
            if (g_GPUHelper != null)
            {
                return g_GPUHelper.ConfigureTuningValue(ProcessorClockOffset, MemoryClockOffset,
                    0);

            }

            return -123;
        }

        /// <summary>
        /// The value comes from the last successful CurrentTuningValues call. Until then it holds
        /// the default of a new ASUSGPUCurrentTuning.
        /// </summary>
        public int ProcessorClockOffset
        {
            get { return briveriaGPUCurrentTuning.ProcessorClockOffset; }
        }

        public int MemoryClockOffset
        {
            get { return briveriaGPUCurrentTuning.MemoryClockOffset; }
        }

        public int VoltageClockOffset
        {
            get { return briveriaGPUCurrentTuning.VoltageOffset; }
        }
        /// <summary>
        /// The value comes from the last successful GetTuningRange call. Until then it holds the
        /// default of a new ASUSGPUTuningRange.
        /// </summary>
        public int MaximumProcessorClockOffset
        {
            get { return briveriaGPUTuningRange.ProcessorClockMaximum; }
        }

        public int MinimumProcessorClockOffset
        {
            get { return briveriaGPUTuningRange.ProcessorClockMinimum; }
        }

        public int MaximumMemoryClockOffset
        {
            get { return briveriaGPUTuningRange.MemoryClockMaximum; }
        }

        public int MinimumMemoryClockOffset
        {
            get { return briveriaGPUTuningRange.MemoryClockMinimum; }
        }

        public int MaximumVoltageOffset
        {
            get { return briveriaGPUTuningRange.VoltageMaximum; }
        }

        public int MinimumVoltageOffset
        {
            get { return briveriaGPUTuningRange.VoltageMinimum; }
        }

    }
}
