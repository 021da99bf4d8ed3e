namespace PriraVan.FentaLio
{
    /// <summary>
    /// What a model tunes, as the TurboGear table's OverClockType attribute gives it: the CPU for
    /// CPU_OVERCLOCK and ALL_OVERCLOCK, the GPU for CPU_OVERCLOCK and GPU_OVERCLOCK (3, the
    /// GPU-only type of the phone bridge).
    /// </summary>
    public enum OVERCLOCK_TYPE
    {
        CPU_OVERCLOCK = 1,
        ALL_OVERCLOCK = 2,
        GPU_OVERCLOCK = 3
    }

    /// <summary>
    /// CPU vendor ids, as SyteZoBaseClass.CPUVenderID reports them.
    /// </summary>
    public static class CPU_VENDOR_ID
    {
        public const int INTEL = 0;
    }
}
