/*
 * Plain data holder for two integer offsets, each zero until assigned.
 */
namespace PriraVan.FentaLio
{
    public class GPUTurboGearItems
    {
        public int ProcessorOffset;
        public int MemoryOffset;
    }
}
