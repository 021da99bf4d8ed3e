/*
 * Declares plain-data layouts for graphics readings, clock and voltage offsets, tuning ranges and
 * adapter details, along with a parameterless status delegate. Each layout is sequential with Pack
 * = 1, so marshaling places fields back to back with no padding.
 */
using System;
using System.Windows.Threading;
using System.IO.Pipes;
using System.Runtime.InteropServices;

namespace PriveTo.SELVIROInformation
{
    public delegate void GPUStatusDelegate();

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct ASUSGPUCurrentTuning
    {
        public int ProcessorClockOffset;
        public int MemoryClockOffset;
        public int VoltageOffset;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ASUSGPUDisplayInformation
    {
        /// <summary>
        /// The marshaler copies exactly 256 bytes here, so the struct takes 256 + 5 × 4 = 276
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public Byte[] GPUFullName;
        public uint RamType;
        public uint RamSize;
        public uint BusWidth;
        public uint BandWidth;
        public uint GPUCount;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct ASUSGPUInformation
    {
        public int CurrentGPUFrequency;
        public int CurrentMemoryFrequency;
        public int GPUVoltage;
        public int MaximumGPUFrequency;
        public int MaximumMemoryFrequency;
        public int MaximumGPUVoltage;
        public int FanSpeed;
        /// <summary>
        /// The two Int16 fields take 2 bytes each, so one entry is 7 × 4 + 2 × 2 + 4 = 36 bytes.
        /// </summary>
        public Int16 GPUUsage;
        public Int16 GPUTemp;
        public int nPState;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct ASUSGPUInformationList
    {
        public int Count;
        /// <summary>
        /// A fixed block of 8 entries, so the list is 4 + 8 × 36 = 292 bytes; Count tells how many
        /// of them hold data.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public ASUSGPUInformation[] GPUInformation;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct ASUSGPUTuningRange
    {
        public int ProcessorClockMaximum;
        public int ProcessorClockMinimum;
        public int MemoryClockMaximum;
        public int MemoryClockMinimum;
        public int VoltageMaximum;
        public int VoltageMinimum;
    }
}
