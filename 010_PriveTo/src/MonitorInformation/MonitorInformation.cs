/*
 * Polls a local named-pipe service for CPU and GPU readings and exposes the values of one selected
 * core as properties. A helper runs each cycle on a background worker. It asks for GPU data first,
 * then CPU data. Each request sends a five-byte header and reads one reply into a 1024-byte
 * buffer, which is decoded from offset 2 into per-core arrays of minimum, maximum and current
 * values. The per-core record layout is fixed by paired write and read methods, which must keep
 * the same field order. When a cycle ends without failing or being cancelled, a two-second timer
 * is restarted, and a notify callback runs if either request succeeded.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Threading;

namespace PriveTo.MonitorInformation
{
    /// <summary>
    /// Three 32-bit signed integers, taking 12 bytes on the stream, written and read in the order
    /// Minimum, Maximum, Current.
    /// </summary>
    public struct Frequency
    {
        public int Minimum;
        public int Maximum;
        public int Current;

        /// <summary>
        /// Writes the fields in declaration order, and ReadFromStream reads them back in the same
        /// order, so reordering one side shifts every later field of the record.
        /// </summary>
        static public void WriteToStream(ref Frequency writestruct, BinaryWriter writer)
        {
            writer.Write(writestruct.Minimum);
            writer.Write(writestruct.Maximum);
            writer.Write(writestruct.Current);
        }

        static public Frequency ReadFromStream(BinaryReader reader)
        {
            Frequency result = new Frequency();
            // Each ReadInt32 throws EndOfStreamException if fewer than four bytes remain; nothing
            // here catches it, so the exception reaches the caller.
            result.Minimum = reader.ReadInt32();
            result.Maximum = reader.ReadInt32();
            result.Current = reader.ReadInt32();
            return result;
        }
    }

    /// <summary>
    /// Same 12-byte shape as Frequency, but the three values are 32-bit floats.
    /// </summary>
    public struct Voltage
    {
        public float Minimum;
        public float Maximum;
        public float Current;

        /// <summary>
        /// Writes the structure Voltage to a stream
        /// </summary>
        /// <param name="writestruct">this data will be written to the stream</param>
        /// <param name="writer">the target stream for this structure</param>
        static public void WriteToStream(ref Voltage writestruct, BinaryWriter writer)
        {
            writer.Write(writestruct.Minimum);
            writer.Write(writestruct.Maximum);
            writer.Write(writestruct.Current);
        }

        /// <summary>
        /// Reads the structure Voltage from a stream
        /// </summary>
        /// <param name="reader">the source stream for read the structure data</param>
        /// <returns>Voltage object with data from the stream</returns>
        static public Voltage ReadFromStream(BinaryReader reader)
        {
            Voltage result = new Voltage();
            result.Minimum = reader.ReadSingle();
            result.Maximum = reader.ReadSingle();
            result.Current = reader.ReadSingle();
            return result;
        }
    }

    /// <summary>
    /// Same 12-byte shape again, with unsigned 32-bit values; MonitorCoreInformation stores its
    /// fan-speed readings in this type.
    /// </summary>
    public struct PRM
    {
        public uint Minimum;
        public uint Maximum;
        public uint Current;

        /// <summary>
        /// Writes the structure PRM to a stream
        /// </summary>
        /// <param name="writestruct">this data will be written to the stream</param>
        /// <param name="writer">the target stream for this structure</param>
        static public void WriteToStream(ref PRM writestruct, BinaryWriter writer)
        {
            writer.Write(writestruct.Minimum);
            writer.Write(writestruct.Maximum);
            writer.Write(writestruct.Current);
        }

        /// <summary>
        /// Reads the structure PRM from a stream
        /// </summary>
        /// <param name="reader">the source stream for read the structure data</param>
        /// <returns>PRM object with data from the stream</returns>
        static public PRM ReadFromStream(BinaryReader reader)
        {
            PRM result = new PRM();
            result.Minimum = reader.ReadUInt32();
            result.Maximum = reader.ReadUInt32();
            result.Current = reader.ReadUInt32();
            return result;
        }
    }

    /// <summary>
    /// Holds one set of readings per core in parallel arrays that are all sized to
    /// MointorCoreCount, so one index selects the same core in every array.
    /// </summary>
    public class MonitorCoreInformation
    {
        public Frequency[] ProcessorFrequency;
        public Frequency[] MemoryFrequency;
        public Voltage[] ProcessorVoltage;
        public PRM[] FanSpeed;
        public float[] Usage;
        public Int16[] Temp;
        /// <summary>
        /// Goes on the stream as the leading four-byte count, and each array's length equals it
        /// after construction.
        /// </summary>
        public uint MointorCoreCount;

        /// <summary>
        /// A count of zero gives empty arrays, and a later WriteToStream then emits only the count.
        /// </summary>
        public MonitorCoreInformation(uint CoreCount)
        {
            MointorCoreCount = CoreCount;
            ProcessorFrequency = new Frequency[CoreCount];
            MemoryFrequency = new Frequency[CoreCount];
            ProcessorVoltage = new Voltage[CoreCount];
            FanSpeed = new PRM[CoreCount];
            Usage = new float[CoreCount];
            Temp = new Int16[CoreCount];
        }

        /// <summary>
        /// Writes this object data to a stream
        /// </summary>
        /// <param name="toWrite">this object will write its data to the stream</param>
        /// <param name="where">the target stream for this object data</param>
        static public void WriteToStream(ref MonitorCoreInformation toWrite, Stream where)
        {
            // The writer is not disposed, so the caller's stream stays open. Each core takes 54
            // bytes (12 + 12 + 12 + 12 + 4 + 2), so two cores take 4 + 108 = 112 bytes in all.
            BinaryWriter writer = new BinaryWriter(where);
            writer.Write(toWrite.MointorCoreCount);
            // Every array must hold at least MointorCoreCount entries, or the indexing below
            // throws IndexOutOfRangeException.
            for (int index = 0; index < toWrite.MointorCoreCount; ++index)
            {
                Frequency.WriteToStream(ref toWrite.ProcessorFrequency[index], writer);
                Frequency.WriteToStream(ref toWrite.MemoryFrequency[index], writer);
                Voltage.WriteToStream(ref toWrite.ProcessorVoltage[index], writer);
                PRM.WriteToStream(ref toWrite.FanSpeed[index], writer);
                // Usage is written as a 4-byte float and Temp as a 2-byte Int16, matching the
                // ReadSingle and ReadInt16 calls on the read side.
                writer.Write(toWrite.Usage[index]);
                writer.Write(toWrite.Temp[index]);
            }
        }

        /// <summary>
        /// Reads this object from a stream
        /// </summary>
        /// <param name="from">get this object data from the source stream</param>
        /// <returns>return an object with restored data from the stream</returns>
        static public MonitorCoreInformation ReadFromStream(Stream from)
        {
            // Starts as null, so any exception below, including a stream that runs out of data,
            // yields null instead of a partly filled object.
            MonitorCoreInformation read = null;
            try
            {
                BinaryReader reader = new BinaryReader(from);
                // The count is read as a signed Int32 and cast; the cast keeps all 32 bits, so the
                // uint written by WriteToStream comes back unchanged. A huge count makes the array
                // allocation throw, and the catch turns that into null.
                uint MointorCoreCount = (uint)reader.ReadInt32();
                read = new MonitorCoreInformation(MointorCoreCount);
                // A pipe reply leaves 1022 bytes in the source, so at most (1022 - 4) / 54 = 18
                // cores fit. A larger count runs out of data, and the catch returns null.
                for (int index = 0; index < MointorCoreCount; ++index)
                {
                    read.ProcessorFrequency[index] = Frequency.ReadFromStream(reader);
                    read.MemoryFrequency[index] = Frequency.ReadFromStream(reader);
                    read.ProcessorVoltage[index] = Voltage.ReadFromStream(reader);
                    read.FanSpeed[index] = PRM.ReadFromStream(reader);
                    read.Usage[index] = reader.ReadSingle();
                    read.Temp[index] = reader.ReadInt16();
                }
            }
            catch (Exception ex)
            {
                read = null;
            }
            return read;
        }
    }

    /// <summary>
    /// Asks the background service for CPU or GPU readings over the local pipe "ValraRenPipeAsync"
    /// and keeps the last decoded result for each. Each request opens a new pipe into the one
    /// shared field, so requests have to run one after another.
    /// </summary>
    public class SyteZoByAsyncNamedPipe
    {
        /// <summary>
        /// Each request replaces this stream. The read callback closes it when the reply header
        /// matches; otherwise it is left for Close.
        /// </summary>
        NamedPipeClientStream namedPipeClientAsyncStream = null;

        /// <summary>
        /// Holds the last decoded CPU result. It is null before the first success or after a failed
        /// decode, and each success replaces it as a whole.
        /// </summary>
        private MonitorCoreInformation CPUInformation;
        private MonitorCoreInformation GPUInformation;
        /// <summary>
        /// A value of -1 means no core is selected, and then every CPU reading property returns 0.
        /// </summary>
        protected int g_CPUIndex = -1;
        protected int g_GPUIndex = -1;

        public SyteZoByAsyncNamedPipe() { }
        /// <summary>
        /// Releases the pipe during finalization; Close nulls the field, so a second call does
        /// nothing.
        /// </summary>
        ~SyteZoByAsyncNamedPipe()
        {
            Close();
        }

        public int CPUIndex
        {
            get { return g_CPUIndex; }
            // Accepts only an index inside the current CPU result; any other value, or a missing
            // result, resets the index to -1. Example: with 4 cores, 3 is kept and 4 becomes -1.
            set
            {
                if (CPUInformation != null && value >= 0 && value < CPUInformation.MointorCoreCount)
                {
                    g_CPUIndex = value;
                }
                else
                    g_CPUIndex = -1;
            }
        }

        /// <summary>
        /// Each reading below returns 0 while no core is selected; otherwise it reads the selected
        /// core from the last CPU result.
        /// </summary>
        public int CPUMaximumFrequency { get { if (g_CPUIndex >= 0) return CPUInformation.ProcessorFrequency[g_CPUIndex].Maximum; else return 0; } }
        public int MemoryMaximumFrequency { get { if (CPUIndex >= 0) return CPUInformation.MemoryFrequency[CPUIndex].Maximum; else return 0; } }
        public float CPUMaximumVoltage { get { if (g_CPUIndex >= 0) return CPUInformation.ProcessorVoltage[CPUIndex].Maximum; else return 0; } }

        public int CPUFrequency { get { if (g_CPUIndex >= 0) return CPUInformation.ProcessorFrequency[g_CPUIndex].Current; else return 0; } }
        public int CPUMemoryFrequency { get { if (g_CPUIndex >= 0) return CPUInformation.MemoryFrequency[g_CPUIndex].Current; else return 0; } }
        public float CPUVoltage { get { if (g_CPUIndex >= 0) return CPUInformation.ProcessorVoltage[g_CPUIndex].Current; else return 0; } }
        public uint CPUFanSpeed { get { if (g_CPUIndex >= 0) return CPUInformation.FanSpeed[g_CPUIndex].Current; else return 0; } }
        public float CPUUsage { get { if (g_CPUIndex >= 0) return CPUInformation.Usage[g_CPUIndex]; else return 0; } }
        /// <summary>
        /// Temp is stored as an Int16 and is widened to float here.
        /// </summary>
        public float CPUTemp { get { if (g_CPUIndex >= 0) return CPUInformation.Temp[g_CPUIndex]; else return 0; } }
        /// <summary>
        /// Counts the cores in the last result, whatever index is selected.
        /// </summary>
        public int CPUCoreCount { get { if (CPUInformation != null) return (int)CPUInformation.MointorCoreCount; else return 0; } }


        public int GPUIndex
        {
            get { return g_GPUIndex; }
            // Same rule as CPUIndex, checked against the last GPU result.
            set
            {
                if (GPUInformation != null && value >= 0 && value < GPUInformation.MointorCoreCount)
                {
                    g_GPUIndex = value;
                }
                else
                    g_GPUIndex = -1;
            }
        }

        /// <summary>
        /// The GPU readings also require the index to be below the array length before indexing,
        /// and return 0 when it is not.
        /// </summary>
        public int GPUMaximumFrequency { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.ProcessorFrequency[g_GPUIndex].Maximum; else return 0; } }
        public int GPUMemoryMaximumFrequency { get { if (GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.MemoryFrequency[g_GPUIndex].Maximum; else return 0; } }
        public float GPUMaximumVoltage { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.ProcessorVoltage[g_GPUIndex].Maximum; else return 0; } }
        public int GPUFrequency { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.ProcessorFrequency[g_GPUIndex].Current; else return 0; } }
        public int GPUMemoryFrequency { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.MemoryFrequency[g_GPUIndex].Current; else return 0; } }
        public float GPUVoltage { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.ProcessorVoltage[g_GPUIndex].Current; else return 0; } }
        public uint GPUFanSpeed { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.FanSpeed[g_GPUIndex].Current; else return 0; } }
        public float GPUUsage { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.Usage[g_GPUIndex]; else return 0; } }
        public float GPUTemp { get { if (g_GPUIndex >= 0 && GPUIndex < GPUInformation.MemoryFrequency.Length) return GPUInformation.Temp[g_GPUIndex]; else return 0; } }
        public int GPUCoreCount { get { if (GPUInformation != null) return (int)GPUInformation.MointorCoreCount; else return 0; } }


        /// <summary>
        /// Returns a task that is completed by whichever path ends the exchange: a failed connect,
        /// the write callback or the read callback. Each path sets the result once, and the result
        /// is false unless a CPU result was decoded.
        /// </summary>
        public Task<bool> GetCPUInformation(bool IsFullInformation)
        {
            TaskCompletionSource<bool> bRetValTask = new TaskCompletionSource<bool>();
            // Both callbacks capture this value, and only the read callback sets it to true.
            bool bRetVal = false;
            try
            {
                // The server name "." targets the local machine.
                namedPipeClientAsyncStream = new NamedPipeClientStream(".", "ValraRenPipeAsync", PipeDirection.InOut);
                if (!namedPipeClientAsyncStream.IsConnected)
                {
                    // Waits up to 1000 ms; on timeout, Connect throws and the outer catch
                    // completes the task with false.
                    namedPipeClientAsyncStream.Connect(1000);
                    namedPipeClientAsyncStream.ReadMode = PipeTransmissionMode.Byte;
                }
                // One buffer serves both directions: the request is its first five bytes, and the
                // reply overwrites it from offset 0.
                byte[] prefix = new byte[1024];
                prefix[0] = 0xA0;
                // The second request byte is the only one that changes, and it differs only by the
                // IsFullInformation flag.
                if (IsFullInformation)
                {
                    prefix[1] = 0x12;
                }
                else
                {
                    prefix[1] = 0x11;
                }
                // Only 5 bytes are sent, so bytes 2 to 4 are the array's zero defaults.
                namedPipeClientAsyncStream.BeginWrite(prefix, 0, 5, delegate (IAsyncResult asyncResult) {
                    try
                    {
                        namedPipeClientAsyncStream.EndWrite(asyncResult);
                        // The read starts only after EndWrite succeeds, so a write error skips the
                        // read and the outer callback's catch completes the task with false.
                        IAsyncResult byteReadList = namedPipeClientAsyncStream.BeginRead(prefix, 0, 1024, delegate (IAsyncResult asynchResult) {
                            try
                            {
                                namedPipeClientAsyncStream.EndRead(asynchResult);
                                // A reply counts only when byte 0 is 0x0A and byte 1 has bit 0x10
                                // set; any other reply leaves bRetVal false and keeps the previous
                                // CPUInformation.
                                if (prefix[0] == 0x0A)
                                {
                                    namedPipeClientAsyncStream.Close();
                                    // The payload starts at offset 2, past the two header bytes,
                                    // and spans the remaining 1022 bytes of the buffer.
                                    MemoryStream memoryStream = new MemoryStream(prefix, 2, prefix.Length - 2);
                                    if ((prefix[1] & 0x10) == 0x10)
                                    {
                                        // A failed decode leaves CPUInformation null and clears
                                        // the selected core, so the readings return 0.
                                        CPUInformation = MonitorCoreInformation.ReadFromStream(memoryStream);
                                        if (CPUInformation != null)
                                        {
                                            bRetVal = true;
                                        }
                                        else
                                            g_CPUIndex = -1;
                                    }
                                }
                                bRetValTask.SetResult(bRetVal);
                            }
                            catch (Exception ex)
                            {
                                bRetValTask.SetResult(bRetVal);
                            }
                        }, prefix);
                    }
                    catch (Exception ex)
                    {
                        bRetValTask.SetResult(bRetVal);
                    }
                }, null);
            }
            catch (Exception ex)
            {
                bRetValTask.SetResult(bRetVal);
            }
            return bRetValTask.Task;
        }

        /// <summary>
        /// Follows the same exchange as GetCPUInformation, but sends the GPU request values, checks
        /// bit 0x20 in the reply and fills GPUInformation and g_GPUIndex.
        /// </summary>
        public Task<bool> GetGPUInformation(bool IsFullInformation)
        {
            TaskCompletionSource<bool> bRetValTask = new TaskCompletionSource<bool>();
            bool bRetVal = false;
            try
            {
                namedPipeClientAsyncStream = new NamedPipeClientStream(".", "ValraRenPipeAsync", PipeDirection.InOut);
                if (!namedPipeClientAsyncStream.IsConnected)
                {
                    namedPipeClientAsyncStream.Connect(1000);
                    namedPipeClientAsyncStream.ReadMode = PipeTransmissionMode.Byte;
                }
                byte[] prefix = new byte[1024];
                prefix[0] = 0xA0;
                if (IsFullInformation)
                {
                    prefix[1] = 0x22;
                }
                else
                {
                    prefix[1] = 0x21;
                }
                namedPipeClientAsyncStream.BeginWrite(prefix, 0, 5, delegate (IAsyncResult asyncResult) {
                    try
                    {
                        namedPipeClientAsyncStream.EndWrite(asyncResult);
                        IAsyncResult byteReadList = namedPipeClientAsyncStream.BeginRead(prefix, 0, 1024, delegate (IAsyncResult asynchResult) {
                            try
                            {
                                namedPipeClientAsyncStream.EndRead(asynchResult);
                                if (prefix[0] == 0x0A)
                                {
                                    namedPipeClientAsyncStream.Close();
                                    MemoryStream memoryStream = new MemoryStream(prefix, 2, prefix.Length - 2);
                                    if ((prefix[1] & 0x20) == 0x20)
                                    {
                                        // As on the CPU side, a failed decode leaves
                                        // GPUInformation null and clears the selected GPU, so the
                                        // GPU readings return 0.
                                        GPUInformation = MonitorCoreInformation.ReadFromStream(memoryStream);
                                        if (GPUInformation != null)
                                        {
                                            bRetVal = true;
                                        }
                                        else
                                            g_GPUIndex = -1;
                                    }
                                }
                                bRetValTask.SetResult(bRetVal);
                            }
                            catch (Exception ex)
                            {
                                bRetValTask.SetResult(bRetVal);
                            }
                        }, prefix);
                    }
                    catch (Exception ex)
                    {
                        bRetValTask.SetResult(bRetVal);
                    }
                }, null);
            }
            catch (Exception ex)
            {
                bRetValTask.SetResult(bRetVal);
            }
            return bRetValTask.Task;
        }

        /// <summary>
        /// Closes and disposes the current stream, then nulls the field, so a second call does
        /// nothing.
        /// </summary>
        public void Close()
        {
            if (namedPipeClientAsyncStream != null)
            {
                namedPipeClientAsyncStream.Close();
                namedPipeClientAsyncStream.Dispose();
            }
            namedPipeClientAsyncStream = null;
        }
    }

    /// <summary>
    /// Runs the two requests on a background worker and reschedules them with a dispatcher timer,
    /// one cycle at a time.
    /// </summary>
    public class SyteZoInformationHelper : SyteZoByAsyncNamedPipe
    {
        /// <summary>
        /// Invoked after a cycle that was not cancelled and did not fail, and only when at least
        /// one of its requests succeeded.
        /// </summary>
        public Action RegisterNotifyEvent;

        private BackgroundWorker g_background = null;
        private DispatcherTimer g_DispatcherTimer = null;
        /// <summary>
        /// Each cycle reads this flag when it issues its requests, so a change takes effect from
        /// the next request.
        /// </summary>
        private bool g_IsFullInformation = false;
        /// <summary>
        /// Created with default fields, so its GPUFullName array is null; nothing in this class
        /// fills it.
        /// </summary>
        public SELVIROInformation.ASUSGPUDisplayInformation GPUHardwareInofrmation;

        public bool IsFullInformation
        {
            get { return g_IsFullInformation; }
            // Setting true starts a cycle at once if the worker is idle; setting false only
            // changes the flag. That cycle's completion starts the timer like any other cycle's.
            set
            {
                g_IsFullInformation = value;
                if (value && !g_background.IsBusy)
                {
                    g_background.RunWorkerAsync();
                }
            }
        }

        public SyteZoInformationHelper()
        {
            g_DispatcherTimer = new DispatcherTimer();
            // The timer is stopped while a cycle runs and restarted when the cycle completes, so
            // two seconds pass between the end of one cycle and the next tick.
            g_DispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            g_DispatcherTimer.Tick += g_DispatcherTimer_Tick;

            g_background = new BackgroundWorker();
            g_background.WorkerReportsProgress = false;
            // StopMoinitor calls CancelAsync, which throws InvalidOperationException unless the
            // worker supports cancellation.
            g_background.WorkerSupportsCancellation = true;
            g_background.DoWork += background_DoWork;
            g_background.RunWorkerCompleted += background_RunWorkerCompleted;
            GPUHardwareInofrmation = new SELVIROInformation.ASUSGPUDisplayInformation();
        }

        /// <summary>
        /// Runs Close and then cancels any running cycle; the base finalizer runs afterwards, and
        /// its Close call finds the field already null.
        /// </summary>
        ~SyteZoInformationHelper()
        {
            Close();
            // Just in case
            if (g_background != null && g_background.IsBusy)
            {
                g_background.CancelAsync();
            }
            g_background = null;
        }

        /// <summary>
        /// Stops the timer first so a pending tick cannot start a second run; if a cycle is already
        /// running, restarting the timer retries after the interval.
        /// </summary>
        public void StartMonitor()
        {
            g_DispatcherTimer.Stop();
            if (!g_background.IsBusy)
            {
                g_background.RunWorkerAsync();
            }
            else
                g_DispatcherTimer.Start();
        }

        /// <summary>
        /// Stops future ticks. A cycle that is already running still completes, but as cancelled,
        /// so its completion handler does not start the timer again.
        /// </summary>
        public void StopMoinitor()
        {
            g_DispatcherTimer.Stop();
            g_background.CancelAsync();
        }

        /// <summary>
        /// Uses the same start-or-retry logic as StartMonitor; stopping the timer first keeps ticks
        /// from piling up while a cycle runs.
        /// </summary>
        private void g_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            g_DispatcherTimer.Stop();
            if (!g_background.IsBusy)
            {
                g_background.RunWorkerAsync();
            }
            else
                g_DispatcherTimer.Start();
        }

        /// <summary>
        /// Runs on a worker thread, so blocking on Result here does not stall the dispatcher. The
        /// GPU request goes first, and each request waits for the previous one because both share
        /// one pipe field.
        /// </summary>
        private void background_DoWork(object sender, DoWorkEventArgs e)
        {
            bool[] result = new bool[2];
            result[1] = GetGPUInformation(g_IsFullInformation).Result;
            // Selects the first GPU only when none is selected yet, so an index chosen earlier
            // survives later cycles.
            if (result[1] && g_GPUIndex == -1)
            {
                GPUIndex = 0;
            }
            result[0] = GetCPUInformation(g_IsFullInformation).Result;
            if (result[0] && g_CPUIndex == -1)
            {
                CPUIndex = 0;
            }

            e.Result = result;
            // Marks the run as cancelled when StopMoinitor asked, so the completion handler does
            // not restart the timer.
            e.Cancel = g_background.CancellationPending;
        }

        private void background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Returns before touching e.Result, because reading Result from a failed or cancelled
            // run throws. The timer stays stopped, so polling ends until StartMonitor runs again.
            if ((e.Error != null) || (e.Cancelled))
            {
                return;
            }
            bool[] result = ((bool[])e.Result);
            // Restarts the timer before notifying, so the next tick comes two seconds after this
            // cycle ends.
            g_DispatcherTimer.Start();
            if (RegisterNotifyEvent != null)
            {
                if (result[0] || result[1])
                    RegisterNotifyEvent();
            }
        }
    }
}
