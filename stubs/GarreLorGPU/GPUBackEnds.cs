// Stand-in for the GPU vendors' driver back-ends behind 016's QuateTo (GPUCPlusClass for AMD and NVIDIA,
// GPUCSharpClass for Intel), which sit on drivers that can't be had here. They implement GarreLor's internal
// IQuateTo, so they compile into GarreLor (016_GarreLor/GarreLor.csproj includes this folder).
// Each drives one in-memory GPU (its static Device) that tests seed and read.
using PriveTo.SELVIROInformation;

namespace GarreLor
{
    /// <summary>The graphics hardware a back-end drives.</summary>
    public class GPUDevice
    {
        public string HardwareInformation = string.Empty;
        public ASUSGPUInformationList Information = new ASUSGPUInformationList { GPUInformation = new ASUSGPUInformation[8] };
        public ASUSGPUTuningRange TuningRange;
        public ASUSGPUCurrentTuning CurrentTuning;
        /// <summary>Index of what limits the GPU now (-1: nothing reported) and its text.</summary>
        public int PerfLimiterID = -1;
        public string PerfLimiter = string.Empty;
    }

    public abstract class GPUBackEnd : IQuateTo
    {
        /// <summary>Error code for an offset outside the device's tuning range.</summary>
        public const int OUT_OF_RANGE = 2;
        /// <summary>Error code for a call before InitalFunction or after Free.</summary>
        public const int NOT_OPEN = 1;

        protected abstract GPUDevice Device { get; }
        bool isOpen;
        int lastError;

        public bool Initialization() => Device != null;

        public void Free() => isOpen = false;

        public bool InitalFunction(uint GamngCenterVersion, int VendorID) => isOpen = Device != null;

        public string GPUHardwareInformation() => Device.HardwareInformation;

        public bool GetGPUInformation(ref ASUSGPUInformationList briveriaGPUInformation, bool IsFullInformation)
        {
            if (!Opened())
            {
                return false;
            }
            briveriaGPUInformation.Count = Device.Information.Count;
            briveriaGPUInformation.GPUInformation = (ASUSGPUInformation[])Device.Information.GPUInformation.Clone();
            return true;
        }

        public string GetPerfLimiter() => Device.PerfLimiter;

        public bool GetPerfLimiter(ref int ProlicyID)
        {
            if (!Opened() || Device.PerfLimiterID < 0)
            {
                return false;
            }
            ProlicyID = Device.PerfLimiterID;
            return true;
        }

        public int GetTuningRange(ref ASUSGPUTuningRange briveriaGPUTuningRang)
        {
            if (!Opened())
            {
                return lastError;
            }
            briveriaGPUTuningRang = Device.TuningRange;
            return 0;
        }

        public int CurrentTuningValues(ref ASUSGPUCurrentTuning briveriaGPUCurrentTuning)
        {
            if (!Opened())
            {
                return lastError;
            }
            briveriaGPUCurrentTuning = Device.CurrentTuning;
            return 0;
        }

        public int ConfigureTuningValue(int ProcessorClockOffset, int MemoryClockOffset, int VoltageOffset)
        {
            if (!Opened())
            {
                return lastError;
            }
            ASUSGPUTuningRange range = Device.TuningRange;
            if (ProcessorClockOffset < range.ProcessorClockMinimum || ProcessorClockOffset > range.ProcessorClockMaximum
                || MemoryClockOffset < range.MemoryClockMinimum || MemoryClockOffset > range.MemoryClockMaximum
                || VoltageOffset < range.VoltageMinimum || VoltageOffset > range.VoltageMaximum)
            {
                return lastError = OUT_OF_RANGE;
            }
            Device.CurrentTuning = new ASUSGPUCurrentTuning { ProcessorClockOffset = ProcessorClockOffset, MemoryClockOffset = MemoryClockOffset, VoltageOffset = VoltageOffset };
            return 0;
        }

        public int LastErrorStatus() => lastError;

        bool Opened()
        {
            lastError = isOpen ? 0 : NOT_OPEN;
            return isOpen;
        }
    }

    /// <summary>The native back-end: AMD and NVIDIA, and the probe that reports the display vendor.</summary>
    public class GPUCPlusClass : GPUBackEnd
    {
        public static GPUDevice GPU = new GPUDevice();
        /// <summary>1 AMD, 2 NVIDIA, 3 Intel; 0 none.</summary>
        public static int DisplayVendor;

        protected override GPUDevice Device => GPU;

        public int GetDisplayVendor() => DisplayVendor;
    }

    /// <summary>The managed back-end for Intel graphics.</summary>
    public class GPUCSharpClass : GPUBackEnd
    {
        public static GPUDevice GPU = new GPUDevice();

        protected override GPUDevice Device => GPU;
    }
}
