/*
 * Checks how QuateTo picks between the GPUCPlusClass and GPUCSharpClass back ends. Each test sets
 * the static GPUCPlusClass.DisplayVendor, then builds a QuateTo and calls Initialization(2), and
 * the values read back show which back end's device answered.
 */
using GarreLor;
using PriveTo.SELVIROInformation;
using Xunit;

public class GarreLorTests
{
    /// <summary>
    /// The two static devices get different ranges and offsets, so a processor maximum of 150 can
    /// only come from GPUCPlusClass and 50 only from GPUCSharpClass.
    /// </summary>
    public GarreLorTests()
    {
        GPUCPlusClass.GPU = new GPUDevice { TuningRange = new ASUSGPUTuningRange { ProcessorClockMaximum = 150, ProcessorClockMinimum = -100, MemoryClockMaximum = 300, MemoryClockMinimum = -200 }, CurrentTuning = new ASUSGPUCurrentTuning { ProcessorClockOffset = 15 } };
        GPUCSharpClass.GPU = new GPUDevice { TuningRange = new ASUSGPUTuningRange { ProcessorClockMaximum = 50, ProcessorClockMinimum = -10, MemoryClockMaximum = 0, MemoryClockMinimum = 0 }, CurrentTuning = new ASUSGPUCurrentTuning { ProcessorClockOffset = 5 } };
    }

    [Theory]
    [InlineData(2, 150, -100, 15)]
    [InlineData(3, 50, -10, 5)]
    public void InitializationPicksTheBackEndByDisplayVendor(int vendor, int max, int min, int offset)
    {
        GPUCPlusClass.DisplayVendor = vendor;
        var gpu = new QuateTo();
        Assert.True(gpu.Initialization(2));
        Assert.True(gpu.GetTuningRange());
        Assert.Equal(max, gpu.MaximumProcessorClockOffset);
        Assert.Equal(min, gpu.MinimumProcessorClockOffset);
        Assert.True(gpu.CurrentTuningValues());
        Assert.Equal(offset, gpu.ProcessorClockOffset);
        gpu.UnInitialization();
    }

    [Fact]
    public void ConfiguredOffsetsReadBack()
    {
        // Vendor 1 must reach the GPUCPlusClass device, because a memory offset of -150 fits its
        // -200 to 300 range but not the other device's 0 to 0.
        GPUCPlusClass.DisplayVendor = 1;
        var gpu = new QuateTo();
        Assert.True(gpu.Initialization(2));
        Assert.True(gpu.ConfigureTuningValue(100, -150, 0));
        Assert.True(gpu.CurrentTuningValues());
        Assert.Equal(100, gpu.ProcessorClockOffset);
        Assert.Equal(-150, gpu.MemoryClockOffset);

        // 400 lies above the processor maximum of 150, so the call is expected to fail and leave
        // the offset at 100.
        Assert.False(gpu.ConfigureTuningValue(400, 0, 0));
        Assert.True(gpu.CurrentTuningValues());
        Assert.Equal(100, gpu.ProcessorClockOffset);
        gpu.UnInitialization();
    }

    [Fact]
    public void UnknownVendorOrNoBackEndFails()
    {
        // With vendor 0, Initialization fails, and later calls are expected to fail as well, with
        // the two-argument overload returning -123 and LastErrorStatus left at the asserted value.
        GPUCPlusClass.DisplayVendor = 0;
        var gpu = new QuateTo();
        Assert.False(gpu.Initialization(2));
        gpu.UnInitialization();
        Assert.False(gpu.ConfigureTuningValue(0, 0, 0));
        Assert.Equal(-123, gpu.ConfigureTuningValue(0, 0));
        Assert.Equal(0x0001E240, gpu.LastErrorStatus);
    }
}
