/*
 * Checks the static state of RelayCommandHelper and RelayCommandNotifyHelper, and that
 * MonitorCoreInformation.ReadFromStream rejects data that is cut short.
 */
using System.IO;
using PriveTo;
using PriveTo.MonitorInformation;
using Xunit;

public class PriveToTests
{
    [Fact]
    public void NotifyChangePicksUpAChangedValueAndTellsTheListener()
    {
        int calls = 0;
        RelayCommandHelper.GPUPerLimiter = "Power";
        // This first NotifyChange runs with no listener and records "Power" as the known value, so
        // the listener attached next counts only the change to "Thermal".
        RelayCommandNotifyHelper.NotifyChange();
        RelayCommandNotifyHelper.RegistryChangeAction = () => calls++;

        RelayCommandHelper.GPUPerLimiter = "Thermal";
        RelayCommandNotifyHelper.NotifyChange();
        // The listener is static, so it is cleared here and later NotifyChange calls elsewhere
        // cannot count into calls.
        RelayCommandNotifyHelper.RegistryChangeAction = null;

        Assert.Equal("Thermal", RelayCommandNotifyHelper.GPUPerLimiter);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void EyeCareSupportIsReadBackAsSet()
    {
        RelayCommandHelper.SplendidIsSupportEyeCare = true;
        Assert.True(RelayCommandHelper.SplendidIsSupportEyeCare);
        RelayCommandHelper.SplendidIsSupportEyeCare = false;
        Assert.False(RelayCommandHelper.SplendidIsSupportEyeCare);
    }

    [Fact]
    public void TruncatedMonitorDataReadsAsNull()
    {
        MonitorCoreInformation info = new MonitorCoreInformation(2);
        MemoryStream stream = new MemoryStream();
        MonitorCoreInformation.WriteToStream(ref info, stream);
        // Only the first 60 bytes of the two-core record are handed over, and reading them is
        // expected to give null rather than a partly filled record.
        Assert.Null(MonitorCoreInformation.ReadFromStream(new MemoryStream(stream.ToArray(), 0, 60)));
    }
}
