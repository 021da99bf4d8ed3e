/*
 * Serves CPU and GPU monitoring and tuning replies over a single-instance named pipe, but only
 * once a Windows service is found running. StartReceiveRequired checks or starts that service,
 * then ServiceNamedPipeAysncConnect creates the pipe and waits asynchronously for a client. The
 * wait callback reads a 5-byte request and passes it to the monitor writer or the tuning writers.
 * It then destroys the pipe and calls ConnectedFinishEvent to open the next one. While the service
 * is not running, one-shot timers call StartReceiveRequired again. Every method reaches the pipe
 * through one shared field that is replaced for each connection.
 */
using BriveriaWin32API;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DorraBex.Pipe.MonitorInformation
{
    /// <summary>
    /// Serves one client at a time on the pipe "ValraRenPipeAsync". Each connection
    /// carries a single request, after which the pipe is destroyed and a new one is created for the
    /// next client.
    /// </summary>
    public class AsynchronousNamedPipeHelper : BaseNamedPipeHelper
    {
        /// <summary>
        /// StartReceiveRequired raises this each time it finds the service running and has tried to
        /// open the pipe, including runs started by retry timers, so subscribers can be called more
        /// than once.
        /// </summary>
        public Action XTUServiceStartEvent;

        /// <summary>
        /// Created by the first GPU tuning request whose initialization succeeds and reused by
        /// later requests; Close releases it.
        /// </summary>
        private GarreLor.QuateTo g_GPUHelper;

        /// <summary>
        /// Holds the pipe for the current connection. ServiceNamedPipeAysncConnect replaces it, and
        /// StopReceiveRequired disposes it and sets it to null. All reply writers use it through
        /// this field, not through a local copy.
        /// </summary>
        private NamedPipeServerStream namedPipeStreamAsynch;

        /// <summary>
        /// Caches the result of StartXTUService; while it is true, StartReceiveRequired skips the
        /// service check. ConnectedFinishEvent(false) clears it so the next attempt checks the
        /// service again.
        /// </summary>
        private bool XTUServiceIsRunning;

        public AsynchronousNamedPipeHelper()
        {
        }

        ~AsynchronousNamedPipeHelper()
        {
            Close();
        }

        /// <summary>
        /// On success a new pipe opens at once. On failure the service flag is cleared, and a 1 s
        /// timer calls StartReceiveRequired through ReConnenctXTUService_Elapsed, which stops the
        /// timer so it fires once.
        /// </summary>
        private void ConnectedFinishEvent(bool IsSuccessedCompleted)
        {
            if (!IsSuccessedCompleted)
            {
                XTUServiceIsRunning = false;
                Timer t = new Timer();
                t.Interval = 1000;
                t.Elapsed += ReConnenctXTUService_Elapsed;
                t.Start();
            }
            else
            {
                ServiceNamedPipeAysncConnect();
            }
        }

        private void SendCPUInformationToClient(byte[] messageBytes)
        {
            namedPipeStreamAsynch.BeginWrite(messageBytes, 0, messageBytes.Length, (resultAsynchWrite) =>
            {
                try
                {
                    Logger.log_info("Write Begin ", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    if (resultAsynchWrite != null)
                        namedPipeStreamAsynch.EndWrite(resultAsynchWrite);

                    namedPipeStreamAsynch.Flush();
                    namedPipeStreamAsynch.Disconnect();
                    Logger.log_info("Disconnect", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    ConnectedFinishEvent(true);
                    Logger.log_info("ConnectFinishEvent", GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                catch (Exception ex)
                {
                    Logger.log_info(ex.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                    ConnectedFinishEvent(false);
                }
            }, null);
        }

        /// <summary>
        /// Answers a 0xA0 request. Type 0 gets the fixed two-byte reply 0x0A 0x00 and never touches
        /// the monitor. Any other type goes to GetMonitorInformation, whose reply starts with the
        /// same 0x0A byte followed by the type. The write blocks even though the pipe was opened
        /// for asynchronous use.
        /// </summary>
        private void RetrieveMonitorMessageProcess(byte InformationType)
        {
            byte[] messageInformation = null;
            Logger.log_info("Begin : ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            if (InformationType != 0)
                messageInformation = GetMonitorInformation(InformationType);
            else
                messageInformation = new byte[] { 0x0A, 0x00 };

            namedPipeStreamAsynch.Write(messageInformation, 0, messageInformation.Length);
            Logger.log_info("End  " + InformationType, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Answers one CPU tuning ID. The reply is byte 0x1A, an int byte count, the default value,
        /// then the proposed values, each written as a 16-byte decimal.
        /// </summary>
        private void RetrieveCPUTuningInfo(uint TuningID)
        {
            Logger.log_info("Begin : Tuning ID " + TuningID, GetType().Name, MethodBase.GetCurrentMethod().Name);
            int ValuesLen = 0;
            int DataCount = 0;
            int WritingCount = 0;
            decimal DefaultValue = 0;

            MemoryStream memory = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memory);
            List<decimal> valueList = null;

            valueList = RetrieveCPUTuning(TuningID, out DefaultValue);

            memory.Position = 0x0;
            memory.WriteByte(0x1A);

            if (valueList == null)
            {
                binaryWriter.Write(ValuesLen);
                Logger.log_info("Transfer Data Len : " + 0, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            else
            {
                Logger.log_info("The Count Of Proposed Values : " + valueList.Count, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // The count covers the default plus every value. For example, 3 values give
                // (3+1)*16 = 64, and the whole reply is 1+4+64 = 69 bytes.
                ValuesLen = (valueList.Count + 1) * 16;
                binaryWriter.Write(ValuesLen);
                binaryWriter.Write(DefaultValue);

                Logger.log_info("Transfer Data Len : " + ValuesLen, GetType().Name, MethodBase.GetCurrentMethod().Name);

                // The first chunk holds the header, the default and at most 64 values. It is sent
                // before the rest so the same buffer can be rewound and reused.
                for (; DataCount < valueList.Count && DataCount < 64; DataCount++)
                {
                    binaryWriter.Write(valueList[DataCount]);
                }
                if (memory.Position != 0)
                {
                    Logger.log_info("1 - memory.Position : " + memory.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    namedPipeStreamAsynch.Write(memory.ToArray(), 0, (int)memory.Position);
                    namedPipeStreamAsynch.Flush();
                }

                // Remaining values go out in chunks of 64 by rewinding the stream and overwriting
                // it. Only the first Position bytes are sent, so stale bytes from an earlier,
                // longer chunk are never written. Example: 150 values send 64 with the header,
                // then 64, then the last 22 through the block below.
                WritingCount = 0;
                memory.Position = 0;
                while (DataCount < valueList.Count)
                {
                    binaryWriter.Write(valueList[DataCount++]);
                    WritingCount++;
                    if (WritingCount == 64)
                    {
                        namedPipeStreamAsynch.Write(memory.ToArray(), 0, (int)memory.Position);
                        namedPipeStreamAsynch.Flush();
                        memory.Position = 0;
                        WritingCount = 0;
                    }
                }
            }

            // Sends what the loop left unsent: the 5-byte header (0x1A and an int 0) when the list
            // is null, or a last partial chunk. It is skipped when the remaining count was an
            // exact multiple of 64, because the loop has already reset Position to 0.
            if (memory.Position != 0)
            {
                namedPipeStreamAsynch.Write(memory.ToArray(), 0, ((int)memory.Position));
                namedPipeStreamAsynch.Flush();
            }
            Logger.log_info("End memory.Position : " + memory.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reads a 5-byte GPU request and answers with byte 0x2A and an int byte count. The four
        /// range values follow only when the first request byte is 0xA2, GPU tuning is supported
        /// and GetTuningRange succeeds. Otherwise the count is 0 and the reply is 5 bytes.
        /// </summary>
        private void RetrieveGPUTuningInfo()
        {
            Logger.log_info("Begin -  ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            byte[] multipleMessageInformation = new byte[5];
            bool OverclockTuningResult = false;

            if (namedPipeStreamAsynch.IsConnected == true)
            {
                MemoryStream memory = new MemoryStream();
                BinaryWriter binaryWriter = new BinaryWriter(memory);
                memory.Position = 0x0;
                memory.WriteByte(0x2A);

                namedPipeStreamAsynch.Read(multipleMessageInformation, 0, 5);

                if (multipleMessageInformation[0] == 0xA2
                    && g_VelvoZoClass.SupportGPUTuning == true)
                {
                    // If Initialization(2) fails, the helper is uninitialized and dropped, so the
                    // next GPU request tries again.
                    if (g_GPUHelper == null)
                    {
                        g_GPUHelper = new GarreLor.QuateTo();
                        if (!g_GPUHelper.Initialization(2))
                        {
                            g_GPUHelper.UnInitialization();
                            g_GPUHelper = null;
                        }
                    }
                    if (g_GPUHelper != null)
                    {
                        if (g_GPUHelper.GetTuningRange())
                        {
                            // The length is fixed at 16, four int-sized values, and is written
                            // before the four offsets.
                            int DataLen = sizeof(int) * 4;
                            binaryWriter.Write(DataLen);
                            Logger.log_info("DataLen : " + DataLen, GetType().Name, MethodBase.GetCurrentMethod().Name);
                            binaryWriter.Write(g_GPUHelper.MaximumProcessorClockOffset);
                            Logger.log_info("MaximumProcessorClockOffset : " + g_GPUHelper.MaximumProcessorClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);
                            binaryWriter.Write(g_GPUHelper.MinimumProcessorClockOffset);
                            Logger.log_info("MinimumProcessorClockOffset : " + g_GPUHelper.MinimumProcessorClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);
                            binaryWriter.Write(g_GPUHelper.MaximumMemoryClockOffset);
                            Logger.log_info("MaximumMemoryClockOffsetm : " + g_GPUHelper.MaximumMemoryClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);
                            binaryWriter.Write(g_GPUHelper.MinimumMemoryClockOffset);
                            Logger.log_info("MinimumMemoryClockOffset : " + g_GPUHelper.MinimumMemoryClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);
                            OverclockTuningResult = true;
                        }
                    }
                }
                if (OverclockTuningResult == false)
                { binaryWriter.Write(0); }

                if (memory.Position != 0)
                {
                    Logger.log_info("memory.Position : " + memory.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    namedPipeStreamAsynch.Write(memory.ToArray(), 0, ((int)memory.Position));
                    namedPipeStreamAsynch.Flush();
                }
            }
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Answers a 0xA1 request. Bit 128 of the count asks for the GPU range first. The rest is
        /// the number of CPU requests that follow, each 5 bytes: 0xA1 and a four-byte tuning ID.
        /// Example: a count of 131 gives one GPU exchange, then up to 3 CPU ones.
        /// </summary>
        private void RetrieveOverclockTuningMessageProcess(uint NumOfTuningID)
        {
            Logger.log_info("Begin NumOfTuningID  :  " + NumOfTuningID, GetType().Name, MethodBase.GetCurrentMethod().Name);
            byte[] multipleMessageInformation = new byte[5];

            uint TuningID = 0;
            uint TuningStep = 0;

            if (namedPipeStreamAsynch.IsConnected == true)
            {
                if ((NumOfTuningID & 128) == 128)
                {
                    RetrieveGPUTuningInfo();
                    NumOfTuningID -= 128;
                }

                if (g_VelvoZoClass.SupportCPUTuning == true)
                {
                    // The loop stops early when the client disconnects or sends a request that
                    // does not start with 0xA1. Replies already written stay sent.
                    for (; namedPipeStreamAsynch.IsConnected == true && TuningStep < NumOfTuningID; TuningStep++)
                    {
                        namedPipeStreamAsynch.Read(multipleMessageInformation, 0, 5);
                        if (multipleMessageInformation[0] != 0xA1)
                            break;

                        TuningID = BitConverter.ToUInt32(multipleMessageInformation, 1);
                        RetrieveCPUTuningInfo(TuningID);
                    }
                }
                else
                {
                    // When CPU tuning is unsupported, no CPU requests are read. The thread waits 1
                    // s before returning, and the callback then closes the pipe.
                    Thread.Sleep(1000);
                }
            }

            Logger.log_info("End Final Tuning ID" + TuningID, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Creates a new pipe and starts an asynchronous wait for one client. Built-in Users get
        /// read and write rights on data, attributes and extended attributes, plus read permissions
        /// and synchronize. Only one instance may exist at a time, so a new one can be created only
        /// after the previous one is closed.
        /// </summary>
        public void ServiceNamedPipeAysncConnect()
        {
            Logger.log_info("Begin -- ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            PipeSecurity pipeSecurity = new PipeSecurity();
            PipeAccessRule pipeAccessRule = new PipeAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null),
                                                               PipeAccessRights.ReadData | PipeAccessRights.WriteData |
                                                               PipeAccessRights.ReadAttributes | PipeAccessRights.WriteAttributes |
                                                               PipeAccessRights.ReadExtendedAttributes | PipeAccessRights.WriteExtendedAttributes |
                                                               PipeAccessRights.ReadPermissions | PipeAccessRights.Synchronize,
                                                               System.Security.AccessControl.AccessControlType.Allow);
            pipeSecurity.AddAccessRule(pipeAccessRule);

            namedPipeStreamAsynch = new NamedPipeServerStream("ValraRenPipeAsync",
                                                                PipeDirection.InOut, 1, PipeTransmissionMode.Byte,
                                                                PipeOptions.Asynchronous, 1024, 1024, pipeSecurity);

            if (namedPipeStreamAsynch.IsConnected == false)
            {
                try
                {
                    Logger.log_info("Writing connected ", GetType().Name, MethodBase.GetCurrentMethod().Name);

                    // The callback runs on a thread-pool thread once a client connects or the wait
                    // ends, and it handles one top-level request.
                    namedPipeStreamAsynch.BeginWaitForConnection((resultAsynch) =>
                    {
                        try
                        {
                            if (namedPipeStreamAsynch != null)
                            {
                                if (resultAsynch.IsCompleted == true)
                                {
                                    namedPipeStreamAsynch.EndWaitForConnection(resultAsynch);

                                    byte[] messageBytes = new byte[5];
                                    // A request is 5 bytes: a type byte and four parameter bytes.
                                    // A shorter read or an unknown type byte gets no reply; the
                                    // finally block simply closes the connection.
                                    int nLen = namedPipeStreamAsynch.Read(messageBytes, 0, messageBytes.Length);
                                    Logger.log_info(nLen.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                                    if (nLen == 5)
                                    {
                                        if (messageBytes[0] == 0xA0)
                                        {
                                            byte InformationType = messageBytes[1];
                                            RetrieveMonitorMessageProcess(InformationType);
                                        }
                                        else if (messageBytes[0] == 0xA1)
                                        {
                                            // Bytes 1 to 4 are read in machine byte order as the
                                            // count.
                                            uint NumOfTuningID = BitConverter.ToUInt32(messageBytes, 1);
                                            RetrieveOverclockTuningMessageProcess(NumOfTuningID);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.log_info(ex.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                        finally
                        {
                            // Runs after every outcome, exceptions included. The served pipe is
                            // disconnected and disposed first, then ConnectedFinishEvent(true)
                            // creates a fresh one. The order matters because the pipe allows only
                            // one instance.
                            StopReceiveRequired();
                            ConnectedFinishEvent(true);
                            Logger.log_info("Finish transferData", GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }, null);
                }
                catch (Exception ex)
                {
                    Logger.log_info(ex.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            Logger.log_info("End---", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Opens the pipe only when the service is running, checking through StartXTUService unless
        /// the cached flag is already true; otherwise a 2 s timer calls this method again. A
        /// failure to create the pipe is logged, and XTUServiceStartEvent is still raised.
        /// </summary>
        public override void StartReceiveRequired()
        {
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            if (XTUServiceIsRunning == false)
            {
                XTUServiceIsRunning = StartXTUService();
            }

            Logger.log_info("XTUServiceIsRunning : " + XTUServiceIsRunning, GetType().Name, MethodBase.GetCurrentMethod().Name);

            if (XTUServiceIsRunning == true)
            {
                try
                {
                    ServiceNamedPipeAysncConnect();
                }
                catch (Exception ex)
                {
                    Logger.log_info("Exception : " + ex.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                if (XTUServiceStartEvent != null)
                    XTUServiceStartEvent();
            }
            else
            {
                Timer t = new Timer();
                t.Interval = 2000;
                t.Elapsed += ReConnenctXTUService_Elapsed;
                t.Start();
                Logger.log_info("ReConnenctXTUService", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stops the timer that raised the event, so each retry timer fires once, then retries on
        /// the timer's thread-pool thread.
        /// </summary>
        private void ReConnenctXTUService_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            Timer t = sender as Timer;
            if (t != null)
            {
                t.Stop();
            }
            StartReceiveRequired();
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Disconnects a connected client, then closes and disposes the pipe and clears the field.
        /// Once the field is null, a repeat call has no further effect.
        /// </summary>
        public override void StopReceiveRequired()
        {
            if (namedPipeStreamAsynch != null)
            {
                if (namedPipeStreamAsynch.IsConnected == true)
                    namedPipeStreamAsynch.Disconnect();
                namedPipeStreamAsynch.Close();
                namedPipeStreamAsynch.Dispose();
                namedPipeStreamAsynch = null;
            }
            namedPipeStreamAsynch = null;
        }

        /// <summary>
        /// Releases the pipe, the CPU monitor held by the base class, and the GPU helper if one was
        /// created. The finalizer also calls this.
        /// </summary>
        public void Close()
        {
            StopReceiveRequired();
            StopReceiveCUPInformation();

            if (g_GPUHelper != null)
            {
                g_GPUHelper.UnInitialization();
                g_GPUHelper = null;
            }
        }
    }
}
