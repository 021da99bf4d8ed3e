/*
 * Defines a byte-based switch-mode enum and a set of integer command codes as shared constants;
 * nothing in this file uses them itself.
 */
namespace DorraBex.Helpers
{
    /// <summary>
    /// Standard through Default take 1 to 5, the same low digits as STANDARD through MANUMAL below.
    /// Started and Unknow lie outside that range, at 0xA0 and 0xFF.
    /// </summary>
    public enum SwitchMode : byte
    {
        Started = 0xA0,
        Standard = 1,
        Optimum = 2,
        Extreme = 3,
        Manual = 4,
        Default = 5,
        Unknow = 0xFF
    }

    public static class OverClockCommand
    {
        public const int ONLYRESTART = 0xB9;
        public const int RESTARTTODEFAULT = 0xBC;

        public const int RESTART = 0xB0;
        public const int STANDARD = 0xA1;
        public const int OPTIMUM = 0xA2;
        public const int EXTREME = 0xA3;
        public const int MANUMAL = 0xA4;

        /// <summary>
        /// Each code here is its counterpart above plus 0x10 (0xA1 becomes 0xB1), matching the name
        /// pairs.
        /// </summary>
        public const int STANDARDWITHOUTREBOOT = 0xB1;
        public const int OPTIMUMWITHOUTREBOOT = 0xB2;
        public const int EXTREMEWITHOUTTREBOOT = 0xB3;
        public const int MANUMALWITHOUTTREBOOT = 0xB4;

        public const int DETECT = 0xBE;
        public const int RELOADTABLE = 0xBF;
        public const int UNINSTALL = 0xBD;
        public const int UPDATEDCONFIGURE = 0xBA;

        public const int ENABLEGPUOC = 0xD0;
        public const int SingleGPUOC = 0xD1;
        public const int AddFirewall = 0xD2;
        public const int ReScanDevice = 0xD3;
    }
}
