/*
 * Groups decimal values for a manual TurboGear entry, covering BCLK, per-core values, ratios,
 * voltages, current limits and power maxima. It is a plain struct with no logic, so it is copied
 * on assignment.
 */
using TorvoTix.ELVAVELMachineInformationXMLHelper;
using System;

namespace TorvoTix
{
    public struct TurboGearManualItem
    {
        /// <summary>
        /// Every field defaults to 0 when the struct is created with default or new.
        /// </summary>
        public decimal BCLK;
        public Decimal Core1;
        public Decimal Core2;
        public Decimal Core3;
        public Decimal Core4;
        public Decimal CacheRatio;
        public Decimal MemoryClockMultipiliers;
        public Decimal MemoryMultipiliers;
        public Decimal CoreVoltage;
        public Decimal CoreVoltageMode;
        public Decimal TurboBoostShortPowerMax;
        public Decimal TurboBoostPowerMax;
        public Decimal CacheVoltage;
        public Decimal CacheVoltageMode;
        public Decimal CacheIccMax;
        public Decimal CoreIccMax;
        public Decimal CoreVoltageOffset;
        public Decimal CacheVoltageOffset;
        public Decimal ProcessorCoreIccMax;
        public Decimal MemoryVoltageByATK;
        public Decimal MemoryVoltageByATKOnXMP;
    }
}
