/*
 * Converts objects to and from protobuf-net byte arrays. Null passes through as null in both
 * directions, and serializer exceptions propagate to the caller.
 */
using ProtoBuf;
using System.IO;

namespace GamingCenterIII.Backend.Common
{
    public static class ProtobufSerializer
    {
        public static byte[] ProtoSerialize<T>(T record) where T : class
        {
            if (record == null)
                return null;

            try
            {
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, record);
                    return stream.ToArray();
                }
            }
            catch
            {
                throw;
            }
        }

        public static T ProtoDeserialize<T>(byte[] data) where T : class
        {
            if (data == null)
                return default(T);

            try
            {
                using (var stream = new MemoryStream(data))
                {
                    // Asked for WebAPIResult, this returns the concrete subtype recorded by the
                    // ProtoInclude tag.
                    return Serializer.Deserialize<T>(stream);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
