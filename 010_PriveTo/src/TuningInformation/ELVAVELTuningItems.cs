/*
 * Lists numeric tuning item IDs and builds the fixed order in which
 * VelvoZoTuningRangByAsyncNamedPipe requests them, one pipe round trip per item.
 */
namespace PriveTo.TuningInformation
{
    public static class ELVAVELTuningItems
    {
        public const uint ReferenceClock = 1;
        public const uint CPUCorVoltage = 2;
        public const uint ProcesssorCacheRatio = 76;
        /// <summary>
        /// Returns a new 13-entry array on each call: ReferenceClock, ProcesssorCacheRatio, the ten
        /// active-core multipliers, and uint.MaxValue last. CPUCorVoltage is not included. The
        /// array length is also sent as the item count in the pipe header.
        /// </summary>
        public static uint[] GetELVAVELTuningItems()
        {
            return new uint[] { 
                ELVAVELTuningItems.ReferenceClock,
                ELVAVELTuningItems.ProcesssorCacheRatio,
                ELVAVELTuningItems.CPUMultiplierActiveCore1,
                ELVAVELTuningItems.CPUMultiplierActiveCore2,
                ELVAVELTuningItems.CPUMultiplierActiveCore3,
                ELVAVELTuningItems.CPUMultiplierActiveCore4,
                ELVAVELTuningItems.CPUMultiplierActiveCore5,
                ELVAVELTuningItems.CPUMultiplierActiveCore6,
                ELVAVELTuningItems.CPUMultiplierActiveCore7,
                ELVAVELTuningItems.CPUMultiplierActiveCore8,
                ELVAVELTuningItems.CPUMultiplierActiveCore9,
                ELVAVELTuningItems.CPUMultiplierActiveCore10,
                uint.MaxValue
            };
        }
        /// <summary>
        /// The core IDs are not consecutive (29 to 32, 42, 43, 96, 97, 107, 108), so they cannot be
        /// computed from the core number.
        /// </summary>
        public const uint CPUMultiplierActiveCore1 = 29;
        public const uint CPUMultiplierActiveCore2 = 30;
        public const uint CPUMultiplierActiveCore3 = 31;
        public const uint CPUMultiplierActiveCore4 = 32;
        public const uint CPUMultiplierActiveCore5 = 42;
        public const uint CPUMultiplierActiveCore6 = 43;
        public const uint CPUMultiplierActiveCore7 = 96;
        public const uint CPUMultiplierActiveCore8 = 97;
        public const uint CPUMultiplierActiveCore9 = 107;
        public const uint CPUMultiplierActiveCore10 = 108;
    }
}
