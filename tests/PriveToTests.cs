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
        RelayCommandNotifyHelper.NotifyChange();
        RelayCommandNotifyHelper.RegistryChangeAction = () => calls++;

        RelayCommandHelper.GPUPerLimiter = "Thermal";
        RelayCommandNotifyHelper.NotifyChange();
        RelayCommandNotifyHelper.RegistryChangeAction = null;

        Assert.Equal("Thermal", RelayCommandNotifyHelper.GPUPerLimiter);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void MonitorCoreInformationReadsBackWhatWasWrittenForEachUnit()
    {
        MonitorCoreInformation info = new MonitorCoreInformation(3);
        for (int i = 0; i < 3; i++)
        {
            info.ProcessorFrequency[i] = new Frequency { Minimum = 800, Maximum = 4500, Current = 3000 + i };
            info.MemoryFrequency[i].Current = 2666;
            info.ProcessorVoltage[i].Current = 1.1f + i;
            info.FanSpeed[i].Current = (uint)(2000 + i);
            info.Usage[i] = 10.5f * i;
            info.Temp[i] = (short)(60 + i);
        }
        MemoryStream stream = new MemoryStream();
        MonitorCoreInformation.WriteToStream(ref info, stream);
        stream.Position = 0;

        MonitorCoreInformation back = MonitorCoreInformation.ReadFromStream(stream);
        Assert.Equal(3u, back.MointorCoreCount);
        Assert.Equal(3002, back.ProcessorFrequency[2].Current);
        Assert.Equal(4500, back.ProcessorFrequency[1].Maximum);
        Assert.Equal(2666, back.MemoryFrequency[0].Current);
        Assert.Equal(2.1f, back.ProcessorVoltage[1].Current);
        Assert.Equal(2001u, back.FanSpeed[1].Current);
        Assert.Equal(21f, back.Usage[2]);
        Assert.Equal((short)62, back.Temp[2]);
    }

    [Fact]
    public void TruncatedMonitorDataReadsAsNull()
    {
        MonitorCoreInformation info = new MonitorCoreInformation(2);
        MemoryStream stream = new MemoryStream();
        MonitorCoreInformation.WriteToStream(ref info, stream);
        Assert.Null(MonitorCoreInformation.ReadFromStream(new MemoryStream(stream.ToArray(), 0, 60)));
    }
}
