using GamingCenterIII.Backend.Common;
using Xunit;

public class GamingCenterIIIBackendCommonTests
{
    [Fact]
    public void ConfigDataRoundTripsThroughProtobuf()
    {
        var data = new ConfigData { briveria_cus_id = "c1", model_name = "G531GW", metadata = new byte[] { 1, 2, 3 }, display_name = "d" };
        var back = ProtobufSerializer.ProtoDeserialize<ConfigData>(ProtobufSerializer.ProtoSerialize(data));
        Assert.Equal("c1", back.briveria_cus_id);
        Assert.Equal("G531GW", back.model_name);
        Assert.Equal(new byte[] { 1, 2, 3 }, back.metadata);
    }
}
