/*
 * Defines one-bit flags, one per supported feature, that combine by OR into a 64-bit mask;
 * SUPPORT_APPLICATION_LIST holds such a mask and starts empty.
 */
using System;

namespace TelvoTro
{
    /// <summary>
    /// Members are public static fields, not constants, so any code can reassign them; a feature is
    /// in a mask when mask AND flag is non-zero.
    /// </summary>
    public static class AppList
    {
        public static UInt64 SUPPORT_APPLICATION_LIST = 0;
        
        /// <summary>
        /// Each value is a distinct power of two: 1 is bit 0, 2 is bit 1, and so on up to
        /// GameFirst5 at bit 36.
        /// </summary>
        public static UInt64 TurboGear = 1;
        public static UInt64 AudioWizard = 2;
        public static UInt64 ESSControl = 4;
        public static UInt64 MarcoKey = 8;
        public static UInt64 HotZone = 16;
        public static UInt64 Splendid = 32;
        public static UInt64 LightBarControl = 64;
        public static UInt64 SonicRadar = 128;
        public static UInt64 GameFirst3 = 256;
        public static UInt64 XSplitGamecaster = 512;
        public static UInt64 SonicStudio = 1024;
        public static UInt64 SmartGuesture = 2048;
        public static UInt64 NvidiaPerformanceLimit = 4096;
        public static UInt64 DisableROGKey = 8192;
        public static UInt64 SystemFanControl = 16384;
        public static UInt64 DockingFanContrl = 32768;
        public static UInt64 ThermalPolicy = 65536;
        public static UInt64 GameFirst4 = 131072;
        public static UInt64 ROGAura = 262144;
        public static UInt64 GeForce = 524288;
        public static UInt64 ROGAuraCore = 1048576;
        public static UInt64 GPUSwitcher = 2097152;
        public static UInt64 ECOMode = 4194304;
        public static UInt64 FanOverBoost = 8388608;
        public static UInt64 UWPMacroKey = 16777216;
        public static UInt64 UWPROGAura = 33554432;
        public static UInt64 UWPROGAuraCore = 67108864;
        public static UInt64 UWPSplendid = 134217728;
        public static UInt64 RemoteConnectMode = 268435456;
        public static UInt64 ROGGameVisual = 536870912;
        public static UInt64 ROGGamePlus = 1073741824;
        /// <summary>
        /// From here on the values exceed the Int32 range: 2147483648 is bit 31 and 4294967296 is
        /// bit 32, which needs the UInt64 type.
        /// </summary>
        public static UInt64 ROGGSyncSwitch = 2147483648;
        public static UInt64 UWPGameVisual = 4294967296;
        public static UInt64 FanOverBoost2 = 8589934592;
        public static UInt64 UWPSonicRadar = 17179869184;
        public static UInt64 UWPSonicStudio = 34359738368;
        public static UInt64 GameFirst5 = 68719476736;
    }
}
