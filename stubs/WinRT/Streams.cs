// Stand-in for WinRT Windows.Storage.Streams (not available to net48 on this machine): DataReader and
// DataWriter over the byte streams of the socket stand-ins (a TCP connection, one UDP datagram).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public enum UnicodeEncoding { Utf8 = 0, Utf16LE = 1, Utf16BE = 2 }

    public interface IBuffer { }

    public interface IInputStream : IDisposable { }

    public interface IOutputStream : IDisposable { }

    internal sealed class ByteBuffer : IBuffer
    {
        internal readonly byte[] Data;
        internal ByteBuffer(byte[] data) { Data = data; }
    }

    /// <summary>A readable stream, or a sink that takes each store whole (one datagram).</summary>
    internal sealed class ByteStream : IInputStream, IOutputStream
    {
        private readonly Stream stream;
        private readonly Action<byte[]> send;

        internal ByteStream(Stream stream, Action<byte[]> send = null) { this.stream = stream; this.send = send; }

        internal int Read(byte[] buffer, int offset, int count) { return stream.Read(buffer, offset, count); }

        internal void Write(byte[] data)
        {
            if (send != null) send(data);
            else stream.Write(data, 0, data.Length);
        }

        public void Dispose() { if (stream != null) stream.Dispose(); }
    }

    public sealed class DataReader : IDisposable
    {
        private readonly ByteStream input;
        private readonly List<byte> loaded = new List<byte>();

        /// <summary>
        /// The constructor casts to the stub's own ByteStream, so any other IInputStream fails here
        /// with InvalidCastException, whereas the WinRT DataReader accepts any input stream.
        /// </summary>
        public DataReader(IInputStream inputStream) { input = (ByteStream)inputStream; }

        /// <summary>Loads count bytes, fewer only when the stream ends first.</summary>
        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            return AsyncTask.Run(() =>
            {
                byte[] chunk = new byte[count];
                int total = 0, read;
                while (total < count && (read = input.Read(chunk, total, (int)count - total)) > 0)
                    total += read;
                lock (loaded) loaded.AddRange(new ArraySegment<byte>(chunk, 0, total));
                return (uint)total;
            });
        }

        public void ReadBytes(byte[] value)
        {
            lock (loaded)
            {
                if (value.Length > loaded.Count) throw new InvalidOperationException("Not enough data loaded.");
                loaded.CopyTo(0, value, 0, value.Length);
                loaded.RemoveRange(0, value.Length);
            }
        }

        public void Dispose() { if (input != null) input.Dispose(); }
    }

    public sealed class DataWriter : IDisposable
    {
        private readonly ByteStream output;
        private MemoryStream buffer = new MemoryStream();

        public DataWriter() { }

        /// <summary>
        /// As with the reader, only the stub's ByteStream is accepted here, while the WinRT
        /// DataWriter takes any IOutputStream implementation.
        /// </summary>
        public DataWriter(IOutputStream outputStream) { output = (ByteStream)outputStream; }

        public UnicodeEncoding UnicodeEncoding { get; set; }

        public void WriteByte(byte value) { buffer.WriteByte(value); }

        public void WriteBytes(byte[] value) { buffer.Write(value, 0, value.Length); }

        public uint WriteString(string value)
        {
            Encoding encoding = UnicodeEncoding == UnicodeEncoding.Utf8 ? Encoding.UTF8
                : UnicodeEncoding == UnicodeEncoding.Utf16LE ? Encoding.Unicode : Encoding.BigEndianUnicode;
            byte[] bytes = encoding.GetBytes(value);
            WriteBytes(bytes);
            return (uint)bytes.Length;
        }

        public IBuffer DetachBuffer()
        {
            byte[] data = buffer.ToArray();
            buffer = new MemoryStream();
            return new ByteBuffer(data);
        }

        /// <summary>Sends what was written so far, in order; the result is the byte count.</summary>
        public IAsyncOperation<uint> StoreAsync()
        {
            byte[] data = ((ByteBuffer)DetachBuffer()).Data;
            return AsyncTask.Done(() => { output.Write(data); return (uint)data.Length; });
        }

        public void Dispose() { if (output != null) output.Dispose(); }
    }
}
