/*
 * Declares 43 public static string fields, each holding its own name as text, so code can use a
 * field instead of repeating the literal. They fall into three blocks: graphics offsets and
 * limits, then processor, cache and memory settings, then fan settings. The fields are neither
 * const nor readonly, so any code can reassign them at run time, and every lookup through them
 * would follow.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace TorvoTix
{
    public static class TurboGearItems
    {
        /// <summary>
        /// Eight graphics entries: processor clock, memory clock and voltage offsets, then upper
        /// and lower offset limits for graphics and memory and a voltage offset limit.
        /// </summary>
        public static String GPUProcessorClockOffset    = "GPUProcessorClockOffset";
        public static String GPUMemoryClockOffset       = "GPUMemoryClockOffset";
        public static String GPUVoltageOffset           = "GPUVoltageOffset";
        public static String GraphicsOffsetLimit        = "GraphicsOffsetLimit";
        public static String MemoryOffsetLimit          = "MemoryOffsetLimit";
        public static String GraphicsOffsetLowerLimit   = "GraphicsOffsetLowerLimit";
        public static String MemoryOffsetLowerLimit     = "MemoryOffsetLowerLimit";
        public static String VoltageOffsetLimit         = "VoltageOffsetLimit";

        /// <summary>
        /// Twenty-nine processor, cache and memory entries covering voltage modes and offsets,
        /// current maxima, reference clock, XMP status, multipliers and power limits; each value
        /// spells exactly like its field name.
        /// </summary>
        public static String CoreVoltageMode            = "CoreVoltageMode";
        public static String ReferenceClock             = "ReferenceClock";
        public static String XMPProfileStatus           = "XMPProfileStatus";
        public static String ProcessorCacheRatio        = "ProcessorCacheRatio";
        public static String CoreVoltage                = "CoreVoltage";
        public static String MemoryControl              = "MemoryControl";
        public static String MemoryMultipliers          = "MemoryMultipliers";
        public static String MemoryClockMultipliers     = "MemoryClockMultipliers";
        /// <summary>
        /// Ten numbered per-core entries, 1 through 10, keeping the ActivitCore spelling in both
        /// name and value.
        /// </summary>
        public static String ActivitCore1               = "ActivitCore1";
        public static String ActivitCore2               = "ActivitCore2";
        public static String ActivitCore3               = "ActivitCore3";
        public static String ActivitCore4               = "ActivitCore4";
        public static String ActivitCore5               = "ActivitCore5";
        public static String ActivitCore6               = "ActivitCore6";
        public static String ActivitCore7               = "ActivitCore7";
        public static String ActivitCore8               = "ActivitCore8";
        public static String ActivitCore9               = "ActivitCore9";
        public static String ActivitCore10              = "ActivitCore10";
        public static String TurboBoostShortPowerMax    = "TurboBoostShortPowerMax";
        public static String TurboBoostPowerMax         = "TurboBoostPowerMax";
        public static String MemoryVoltageByATK         = "MemoryVoltageByATK";
        public static String MemoryVoltageByATKOnXMP    = "MemoryVoltageByATKOnXMP";
        public static String ProcessorCoreIccMax        = "ProcessorCoreIccMax";
        public static String CoreIccMax                 = "CoreIccMax";
        public static String CacheVoltage               = "CacheVoltage";
        public static String CacheIccMax                = "CacheIccMax";
        public static String CacheVoltageMode           = "CacheVoltageMode";
        public static String CacheVoltageOffset         = "CacheVoltageOffset";
        public static String CoreVoltageOffset          = "CoreVoltageOffset";

        /// <summary>
        /// Six fan entries: full-speed flags for CPU and GPU fans, then offset limits and offsets
        /// for system and docking fans.
        /// </summary>
        public static String CPUFanIsFullSpeed          = "CPUFanIsFullSpeed";
        public static String GPUFanIsFullSpeed          = "GPUFanIsFullSpeed";
        public static String SystemFanOffsetLimit       = "SystemFanOffsetLimit";
        public static String DockingFanOffsetLimit      = "DockingFanOffsetLimit";
        public static String SystemFanOffset            = "SystemFanOffset";
        public static String DockingFanOffset           = "DockingFanOffset";
    }
}
