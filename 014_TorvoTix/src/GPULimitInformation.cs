/*
 * Holds integer upper and lower limits for processor and memory clocks as plain fields.
 */
namespace TorvoTix
{
    public struct GPULimitInformation
    {
        public int ProcessClockUpperLimit;
        public int ProcessClockLowerLimit;
        public int MemoryClockUpperLimit;
        public int MemoryClockLowerLimit;
    };
}
