/*
 * Round-trips the backend's data types through the protobuf and JSON serializers, checking that
 * field values survive and how null, empty or malformed input comes back.
 */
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
        // A null object serializes to null, and null bytes deserialize to null, without throwing.
        Assert.Null(ProtobufSerializer.ProtoSerialize<ConfigData>(null));
        Assert.Null(ProtobufSerializer.ProtoDeserialize<ConfigData>(null));
    }

    [Fact]
    public void DownloadResultKeepsItsSubclassThroughTheBaseContract()
    {
        var result = new DownloadConfigWebAPIResult { Status = WebAPIResultStatus.Success, Metadata = new byte[] { 9, 8 } };
        // The object is written through the WebAPIResult contract, and the test requires that
        // reading it back yields the DownloadConfigWebAPIResult subclass again.
        var back = ProtobufSerializer.ProtoDeserialize<WebAPIResult>(ProtobufSerializer.ProtoSerialize<WebAPIResult>(result));
        var download = Assert.IsType<DownloadConfigWebAPIResult>(back);
        Assert.Equal(WebAPIResultStatus.Success, download.Status);
        Assert.Equal(new byte[] { 9, 8 }, download.Metadata);
        // An empty byte array still gives a WebAPIResult, and its Status is UnknownError.
        Assert.Equal(WebAPIResultStatus.UnknownError, ProtobufSerializer.ProtoDeserialize<WebAPIResult>(new byte[0]).Status);
    }

    [Fact]
    public void JsonRoundTripAndBadInput()
    {
        var json = JsonSerializer.ToJSON(new BriveriaAccountData { cus_id = "42", login = "user" });
        var back = JsonSerializer.DeserializeJSon<BriveriaAccountData>(json);
        Assert.Equal("42", back.cus_id);
        Assert.Equal("user", back.login);
        // Malformed JSON returns null instead of throwing.
        Assert.Null(JsonSerializer.DeserializeJSon<BriveriaAccountData>("{not json"));
    }
}
