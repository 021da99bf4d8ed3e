/*
 * Reads proposed tuning values over the local named pipe ValraRenPipeAsync on a BackgroundWorker.
 * ReadProposedValues creates a fresh client stream and starts the worker. DoWork connects and
 * sends a header whose count byte and 0x80 flag depend on which events have subscribers. It then
 * optionally reads a block of Int32s for GPUPipeMessage, and asks for each tuning item in turn,
 * raising PipeMessage with its stock value and option list on the worker thread. Whatever happens,
 * the stream is disposed and PipeMessage gets a final UInt32.MaxValue call from the worker, then a
 * second one from RunWorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;

namespace PriveTo.TuningInformation
{
    public class VelvoZoTuningRangByAsyncNamedPipe
    {
        public event DelegateMessage PipeMessage;
        public event GPUDelegateMessage GPUPipeMessage;
        private NamedPipeClientStream namedPipeClientAsyncStream;
        private System.ComponentModel.BackgroundWorker _background;
        /// <summary>
        /// Static, so one instance setting it covers all instances. Because StartDorraBex returns
        /// true, it becomes true on the first ReadProposedValues.
        /// </summary>
        private static bool DorraBexIsRunning = false;

        public VelvoZoTuningRangByAsyncNamedPipe()
        {
            _background = new System.ComponentModel.BackgroundWorker();
            _background.DoWork += _background_DoWork;
            _background.RunWorkerCompleted += _background_RunWorkerCompleted;
        }

        ~VelvoZoTuningRangByAsyncNamedPipe()
        {
            Close();
        }

        public bool StartDorraBex()
        {
            return true;
        }

        public bool ReadProposedValues()
        {
            bool bRes = false;
            try
            {
                if (!DorraBexIsRunning)
                {
                    DorraBexIsRunning = StartDorraBex();
                }
                if (DorraBexIsRunning && !_background.IsBusy)
                {
                    // The stream is replaced on every accepted call. "." names the local machine,
                    // and Asynchronous opens the handle for overlapped I/O.
                    namedPipeClientAsyncStream = new NamedPipeClientStream(".", "ValraRenPipeAsync", PipeDirection.InOut, PipeOptions.Asynchronous);
                    // A freshly constructed client stream is not yet connected, so this test
                    // holds; the connection itself is made inside DoWork.
                    if (!namedPipeClientAsyncStream.IsConnected)
                    {
                        // Not reached while a previous read is still running, so the result
                        // stays false.
                        _background.RunWorkerAsync();
                        bRes = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bRes;
        }

        private void _background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null != PipeMessage)
            {
                // Raised through the synchronization context captured when the worker started. The
                // value is UInt32.MaxValue as a decimal, 4294967295, unlike the zero sent from
                // DoWork's finally block.
                PipeMessage(UInt32.MaxValue, (((Decimal)1.0) * UInt32.MaxValue), null);
            }
        }

        private void _background_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Waits at most 1000 ms. A timeout throws into the catch, and the finally block
                // still disposes the stream and raises the closing PipeMessage.
                namedPipeClientAsyncStream.Connect(1000);
                namedPipeClientAsyncStream.ReadMode = PipeTransmissionMode.Byte;

                decimal val = 0;

                byte[] buffer = new byte[5];

                uint[] tuningItems = ELVAVELTuningItems.GetELVAVELTuningItems();

                byte[] DataBuffer = new byte[5];

                // Header layout: byte 0 is 0xA1, and byte 1 is the item count (13) when
                // PipeMessage has subscribers, with bit 0x80 set when GPUPipeMessage has them.
                // Both events give 0x8D, only the GPU event gives 0x80, and bytes 2 to 4 stay
                // zero.
                DataBuffer[0] = 0xA1;
                if (null != PipeMessage)
                {
                    DataBuffer[1] = (byte)tuningItems.Length;
                }
                if (null != GPUPipeMessage)
                {
                    DataBuffer[1] = (byte)(DataBuffer[1] | 0x80); 
                }
                namedPipeClientAsyncStream.Write(DataBuffer, 0, DataBuffer.Length);

                if (null != GPUPipeMessage)
                {
                    // Same buffer with only the tag changed to 0xA2, so byte 1 still holds the
                    // count and flag.
                    DataBuffer[0] = 0xA2;
                    namedPipeClientAsyncStream.Write(DataBuffer, 0, DataBuffer.Length);

                    int bytesRead = namedPipeClientAsyncStream.Read(buffer, 0, buffer.Length);
                    // Each reply starts with a 5-byte header: a tag byte, then an Int32 payload
                    // length in bytes in machine byte order. A read of fewer than 5 bytes skips
                    // the GPU block.
                    if (bytesRead == 5)
                    {
                        int buffer_Length = BitConverter.ToInt32(buffer, 1);
                        if (buffer[0] == 0x2A && buffer_Length > 0)
                        {
                            int IntSize = 4;
                            // The reader is left undisposed because disposing a BinaryReader built
                            // this way would also close the pipe, which is still needed below.
                            BinaryReader reader = new BinaryReader(namedPipeClientAsyncStream);

                            List<int> List_data = new List<int>();
                            // Reads 4 bytes per Int32 until the length is used up. A length of 12
                            // gives three values, and a length such as 6 that is not a multiple of
                            // 4 still reads two.
                            while (0 < buffer_Length)
                            {
                                List_data.Add(reader.ReadInt32());
                                buffer_Length -= IntSize;
                            }
                            GPUPipeMessage(List_data);
                        }
                    }
                }

                if (null != PipeMessage)
                {
                    for (uint i = 0; i < tuningItems.Length; i++)
                    {
                        DataBuffer[0] = 0xA1;
                        // Each request is 0xA1 followed by the item ID in the next four bytes;
                        // item 29 sends A1 1D 00 00 00 on a little-endian machine.
                        Buffer.BlockCopy(BitConverter.GetBytes(tuningItems[i]), 0, DataBuffer, 1, 4);
                        namedPipeClientAsyncStream.Write(DataBuffer, 0, DataBuffer.Length);
                        int bytesRead = namedPipeClientAsyncStream.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 5)
                        {
                            int buffer_Length = BitConverter.ToInt32(buffer, 1);
                            if (buffer[0] == 0x1A && buffer_Length > 0)
                            {
                                // The payload is 16-byte decimals. 48 bytes give the stock value
                                // plus a list of two, and 16 bytes give the stock value with an
                                // empty list.
                                int DecimalSize = 16;
                                BinaryReader reader = new BinaryReader(namedPipeClientAsyncStream);
                                ///first is stock value
                                val = reader.ReadDecimal();
                                buffer_Length -= DecimalSize;

                                List<Decimal> List_data = new List<decimal>();
                                while(0 < buffer_Length)
                                {
                                    List_data.Add(reader.ReadDecimal());//read data
                                    buffer_Length -= DecimalSize;
                                }
                                // A reply with another tag, a non-positive length or a short
                                // header skips this item without an event, and the loop moves on
                                // to the next item.
                                PipeMessage(tuningItems[i], val, List_data);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on success, timeout or error. The field is nulled so that Close and the
                // next ReadProposedValues start with no stream.
                namedPipeClientAsyncStream.Dispose();
                namedPipeClientAsyncStream.Close();
                namedPipeClientAsyncStream = null;
				
				if (null != PipeMessage)
				{
					// Reports the end of the run with item UInt32.MaxValue, value zero and a null
					// list, before RunWorkerCompleted sends its own call.
					PipeMessage(UInt32.MaxValue, Decimal.Zero, null);
				}
            }
        }
        public void Close()
        {
            if (null != namedPipeClientAsyncStream)
            {
                namedPipeClientAsyncStream.Close();
                namedPipeClientAsyncStream.Dispose();
            }
            namedPipeClientAsyncStream = null;
        }


        public bool IsBusy
        {
            // True while DoWork is running; ReadProposedValues does not start another read during
            // that time.
            get { return null != _background && _background.IsBusy; }
        }
    }
}
