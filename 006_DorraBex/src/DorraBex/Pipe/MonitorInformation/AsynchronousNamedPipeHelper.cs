/*
 * Runs a named-pipe server that answers one request per connection with CPU/GPU monitor data or
 * overclock tuning ranges, then tears the pipe down and opens a fresh one.
 * ServiceNamedPipeAysncConnect creates the pipe "ValraRenPipeAsync" (one instance, byte mode,
 * built-in Users read/write) and waits asynchronously for a client. Its callback reads a 5-byte
 * request whose first byte picks the handler: 0xA0 for monitor information, 0xA1 for tuning. In
 * the callback's finally block, StopReceiveRequired closes the pipe and ConnectedFinishEvent(true)
 * starts the next wait, so only one pipe lives at a time, held in namedPipeStreamAsynch. A failed
 * completion instead schedules a rebuild through a one-second timer, and Close releases the pipe,
 * the CPU monitor and the GPU helper.
 */
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using PriraVan.SyteZoLibrary;
using PriveTo.MonitorInformation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using System.Timers;

namespace DorraBex.Pipe.MonitorInformation
{
    /// <summary>
    /// Server side of the pipe; uses the base class's g_VelvoZoClass for the CPU/GPU tuning support
    /// flags and tuning values, and its monitor object for status data.
    /// </summary>
    public class AsynchronousNamedPipeHelper : BaseNamedPipeHelper
    {
        public Action XTUServiceStartEvent = null;
        /// <summary>
        /// Created lazily on the first GPU tuning request and kept until Close; set back to null
        /// when its initialization fails, so a later request tries again.
        /// </summary>
        private GarreLor.QuateTo g_GPUHelper = null;
        /// <summary>
        /// The single current server pipe; it is replaced by each ServiceNamedPipeAysncConnect call
        /// and set to null by StopReceiveRequired.
        /// </summary>
        NamedPipeServerStream namedPipeStreamAsynch = null;

        /// <summary>
        /// Releases the pipe, the monitor and the GPU helper if Close was never called explicitly.
        /// </summary>
        ~AsynchronousNamedPipeHelper()
        {
            Close();
        }

        /// <summary>
        /// Connect Finished Event.
        /// </summary>
        /// <param name="IsSuccessedCompleted"></param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void ConnectedFinishEvent(bool IsSuccessedCompleted)
        {
            // On failure, listening restarts only after a one-second delay; the timer's Elapsed
            // handler stops the timer and calls StartReceiveRequired.
            if (!IsSuccessedCompleted)
            {
                // 1 second
                Timer aTimer = new Timer { Interval = 1000 };

                // Hook up the Elapsed event for the timer. 
                aTimer.Elapsed += ReConnenctXTUService_Elapsed;
                aTimer.Start();
            }
            else
            {
                // Success re-arms listening at once by creating a new pipe instance.
                ServiceNamedPipeAysncConnect();
            }
        }

        /// <summary>
        /// Send message to client, then disconnect and wait for next connection.
        /// </summary>
        /// <param name="messageBytes"></param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void SendCPUInformationToClient(byte[] messageBytes)
        {
            // The write completes asynchronously; the callback ends it, flushes, disconnects the
            // client and re-arms listening, and any exception there takes the delayed-reconnect
            // path instead.
            namedPipeStreamAsynch.BeginWrite(messageBytes, 0, messageBytes.Length,
                (resultAsynchWrite) =>
                {
                    try
                    {
                        Logger.log_info("Write Begin ", GetType().Name, MethodBase.GetCurrentMethod().Name);

                        // EndWrite is only called when a completion result was passed in.
                        if (resultAsynchWrite != null)
                        {
                            namedPipeStreamAsynch.EndWrite(resultAsynchWrite);
                        }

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
        /// Monitor message. PLS like GU/System Info ux.
        /// </summary>
        /// <param name="InformationType"></param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void RetrieveMonitorMessageProcess(byte InformationType)
        {
            // The reply is written synchronously on the current pipe, and the connection callback
            // closes the pipe afterwards.
            byte[] CPUInformation = null;

            Logger.log_info("Begin : ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            // Type 0 gets only the two-byte header {0x0A, 0}, the same header
            // GetMonitorInformation writes but with no status data behind it.
            if (InformationType == 0 /* Not CPU information */)
            {
                CPUInformation = new byte[2] { 10, 0 };
            }
            else
            {
                // For any other type, the reply is the header (0x0A, type) followed by the
                // serialized CPU or GPU status chosen by the type bits.
                CPUInformation = GetMonitorInformation(InformationType);
            }

            namedPipeStreamAsynch.Write(CPUInformation, 0, CPUInformation.Length);

            Logger.log_info("End  " + InformationType, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handle CPU Tuning Information Message.
        /// </summary>
        /// <param name="TuningID"></param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void RetrieveCPUTuningInfo(uint TuningID)
        {
            // Reply layout: marker byte 26, an int32 data length, then the default value and the
            // proposed values, each written as a 16-byte decimal by BinaryWriter.
            Logger.log_info("Begin : Tuning ID " + TuningID, GetType().Name, MethodBase.GetCurrentMethod().Name);
            decimal ldefaultValue = 0;
            int dataLen = 0;
            int ProposedValueCont = 0;
            int lSendNumOfValue = 0;

            MemoryStream memoryStreamCPU = new MemoryStream();
            BinaryWriter binaryWriterCPU = new BinaryWriter(memoryStreamCPU);

            System.Collections.Generic.List<decimal> proposedValue = null;

            proposedValue = RetrieveCPUTuning(TuningID, out ldefaultValue);

            memoryStreamCPU.Position = 0;
            memoryStreamCPU.WriteByte(26);

            // With no tuning values, only the 5-byte header with length 0 is sent, by the final
            // write at the end of the method.
            if (proposedValue == null)
            {
                binaryWriterCPU.Write(dataLen);
                Logger.log_info("Transfer Data Len : " + 0, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            else
            {
                Logger.log_info("The Count Of Proposed Values : " + proposedValue.Count, GetType().Name, MethodBase.GetCurrentMethod().Name);

                // The length counts the default value plus every proposed value; for example, 3
                // values give (3 + 1) * 16 = 64, and the first chunk is then 1 + 4 + 16 + 48 = 69
                // bytes.
                dataLen = (proposedValue.Count + 1) * 16;
                binaryWriterCPU.Write(dataLen);
                binaryWriterCPU.Write(ldefaultValue);
                Logger.log_info("Transfer Data Len : " + dataLen, GetType().Name, MethodBase.GetCurrentMethod().Name);

                // The first chunk carries the header, the default value and at most 64 proposed
                // values.
                for (; ProposedValueCont < proposedValue.Count && ProposedValueCont < 64; ProposedValueCont++)
                {
                    binaryWriterCPU.Write(proposedValue[ProposedValueCont]);
                }

                if (memoryStreamCPU.Position != 0)
                {
                    Logger.log_info("1 - memory.Position : " + memoryStreamCPU.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    // ToArray returns the whole buffer, but only the first Position bytes are
                    // sent; this matters once Position is reset, because older bytes stay past it.
                    namedPipeStreamAsynch.Write(memoryStreamCPU.ToArray(), 0, (int)memoryStreamCPU.Position);
                    namedPipeStreamAsynch.Flush();
                }

                lSendNumOfValue = 0;
                // The stream is reused from the start for the remaining values without clearing
                // its length, which is why each write sends only Position bytes.
                memoryStreamCPU.Position = 0;

                // The remaining values go out in batches of 64; for example, 150 values send 64
                // with the header, then 64, and the last 22 are sent by the final write.
                while (ProposedValueCont < proposedValue.Count)
                {
                    binaryWriterCPU.Write(proposedValue[ProposedValueCont++]);
                    ++lSendNumOfValue;

                    /* To avoid message pipe is small. so It may be split 64 Proposed Value. */
                    if (lSendNumOfValue == 64)
                    {
                        namedPipeStreamAsynch.Write(memoryStreamCPU.ToArray(), 0, (int)memoryStreamCPU.Position);
                        namedPipeStreamAsynch.Flush();
                        memoryStreamCPU.Position = 0;
                        lSendNumOfValue = 0;
                    }
                }
            }

            // Sends the last partial batch, or the bare header when there were no values.
            if (memoryStreamCPU.Position != 0)
            {
                namedPipeStreamAsynch.Write(memoryStreamCPU.ToArray(), 0, (int)memoryStreamCPU.Position);
                namedPipeStreamAsynch.Flush();
            }

            Logger.log_info("End memory.Position : " + memoryStreamCPU.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// GPU GetTuningRange Information.
        /// </summary>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void RetrieveGPUTuningInfo()
        {
            Logger.log_info("Begin -  ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            // The GPU sub-request is 5 bytes; only its first byte, the 0xA2 tag, is examined.
            byte[] aBuffer = new byte[5] { 0, 0, 0, 0, 0 };
            bool lRetVal = false;

            if (namedPipeStreamAsynch.IsConnected)
            {
                MemoryStream memory = new MemoryStream();
                BinaryWriter binaryWriter = new BinaryWriter(memory);

                memory.Position = 0;
                // Reply layout: marker byte 42, an int32 length of 16, then the maximum and
                // minimum processor clock offsets and the maximum and minimum memory clock
                // offsets.
                memory.WriteByte(42);

                //Including GPU Overclocing.
                namedPipeStreamAsynch.Read(aBuffer, 0, 5);

                // The helper is only touched when the client sent the 0xA2 tag and GPU tuning is
                // supported; otherwise the reply carries length 0.
                if (aBuffer[0] == 0xA2 && g_VelvoZoClass.SupportGPUTuning)
                {
                    if (g_GPUHelper == null)
                    {
                        g_GPUHelper = new GarreLor.QuateTo();

                        // On a failed initialization, the helper is uninitialized and dropped so
                        // that the next request builds a new one.
                        if (!g_GPUHelper.Initialization(2))
                        {
                            g_GPUHelper.UnInitialization();
                            g_GPUHelper = null;
                        }
                    }
                    if (g_GPUHelper != null && g_GPUHelper.GetTuningRange())
                    {
                        int imemoryLen = 16;
                        binaryWriter.Write(imemoryLen);
                        Logger.log_info("DataLen : " + imemoryLen, GetType().Name, MethodBase.GetCurrentMethod().Name);

                        binaryWriter.Write(g_GPUHelper.MaximumProcessorClockOffset);
                        Logger.log_info("MaximumProcessorClockOffset : " + g_GPUHelper.MaximumProcessorClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);

                        binaryWriter.Write(g_GPUHelper.MinimumProcessorClockOffset);
                        Logger.log_info("MinimumProcessorClockOffset : " + g_GPUHelper.MinimumProcessorClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);

                        binaryWriter.Write(g_GPUHelper.MaximumMemoryClockOffset);
                        Logger.log_info("MaximumMemoryClockOffsetm : " + g_GPUHelper.MaximumMemoryClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);

                        binaryWriter.Write(g_GPUHelper.MinimumMemoryClockOffset);
                        Logger.log_info("MinimumMemoryClockOffset : " + g_GPUHelper.MinimumMemoryClockOffset, GetType().Name, MethodBase.GetCurrentMethod().Name);

                        lRetVal = true;
                    }
                }

                if (!lRetVal)
                {
                    // Failure in any step yields the 5-byte reply {42, 0, 0, 0, 0}.
                    binaryWriter.Write(0);
                }

                if (memory.Position != 0)
                {
                    Logger.log_info("memory.Position : " + memory.Position, GetType().Name, MethodBase.GetCurrentMethod().Name);
                    namedPipeStreamAsynch.Write(memory.ToArray(), 0, (int)memory.Position);
                    namedPipeStreamAsynch.Flush();
                }
            }
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Retrieve CPU/GPU Overclock Tuning Message. "A2" Is GPU.
        /// </summary>
        /// <param name="NumOfTuningID"></param>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        private void RetrieveOverclockTuningMessageProcess(uint NumOfTuningID)
        {
            // NumOfTuningID packs a GPU flag in bit 0x80 and the number of CPU tuning requests
            // that follow in the remaining bits; for example, 0x83 means one GPU request and then
            // up to 3 CPU requests.
            Logger.log_info("Begin NumOfTuningID  :  " + (NumOfTuningID).ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);

            byte[] aBuffer = new byte[5] { 0, 0, 0, 0, 0 };
            uint lTuningID = 0;
            uint lSendTuningCount = 0;

            if (namedPipeStreamAsynch.IsConnected)
            {
                //Current Tuning exist GPU Tuning.
                if ((NumOfTuningID & 0x80) == 0x80)
                {
                    // The GPU request and its reply come before any CPU requests, and the flag is
                    // cleared so that only the CPU count remains.
                    RetrieveGPUTuningInfo();
                    NumOfTuningID -= 0x80;
                }

                if (g_VelvoZoClass.SupportCPUTuning)
                {
                    // Each CPU request is read as 5 bytes: the 0xA1 tag followed by a uint32
                    // tuning ID; the loop ends early on disconnect or on any other tag.
                    for (; namedPipeStreamAsynch.IsConnected && lSendTuningCount < NumOfTuningID; ++lSendTuningCount)
                    {
                        namedPipeStreamAsynch.Read(aBuffer, 0, 5);

                        if (aBuffer[0] != 0xA1)
                        {
                            break;
                        }

                        // Bytes 1 to 4 are read as the tuning ID in machine byte order.
                        lTuningID = BitConverter.ToUInt32(aBuffer, 1);

                        RetrieveCPUTuningInfo(lTuningID);
                    }
                }
                else
                {
                    // When CPU tuning is unsupported, no CPU replies are written and the method
                    // only waits one second.
                    System.Threading.Thread.Sleep(1000);
                }
            }
            Logger.log_info("End Final Tuning ID" + lTuningID, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Asynch connection logic process.
        /// </summary>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        public void ServiceNamedPipeAysncConnect()
        {
            Logger.log_info("Begin -- ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            PipeSecurity pipeSecurity = new PipeSecurity();

            // Allow built-in Users read and write access to the pipe.
            PipeAccessRule pipeRule = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);

            pipeSecurity.AddAccessRule(pipeRule);
            // Server limited to 1 instance, byte transmission mode, asynchronous I/O, and
            // 1024-byte in and out buffers.
            namedPipeStreamAsynch = new NamedPipeServerStream("ValraRenPipeAsync", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 1024, 1024, pipeSecurity);

            if (!namedPipeStreamAsynch.IsConnected)
            {
                try
                {
                    Logger.log_info("Writing connected ", GetType().Name, MethodBase.GetCurrentMethod().Name);

                    // The callback serves exactly one request; its finally block always closes
                    // this pipe and creates the next one.
                    namedPipeStreamAsynch.BeginWaitForConnection(
                        (resultAsynch) =>
                        {
                            try
                            {
                                // Guards against the field having been cleared by
                                // StopReceiveRequired before the callback ran.
                                if (namedPipeStreamAsynch != null && resultAsynch.IsCompleted)
                                {
                                    //End Write Process
                                    namedPipeStreamAsynch.EndWaitForConnection(resultAsynch);

                                    byte[] aReadbuffer = new byte[5] { 0, 0, 0, 0, 0 };

                                    // A single Read can return fewer than 5 bytes; such a request
                                    // is ignored, and the pipe is still recycled.
                                    int ReadLen = namedPipeStreamAsynch.Read(aReadbuffer, 0, aReadbuffer.Length);

                                    Logger.log_info(ReadLen.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);

                                    if (ReadLen == 5)
                                    {
                                        // The first byte is the request tag; tags other than 0xA0
                                        // and 0xA1 get no reply.
                                        if (aReadbuffer[0] == 0xA0)
                                        {
                                            RetrieveMonitorMessageProcess(aReadbuffer[1]);
                                        }
                                        else if (aReadbuffer[0] == 0xA1)
                                        {
                                            // For tuning requests, bytes 1 to 4 carry the GPU flag
                                            // and the CPU request count.
                                            uint NumOfTuningID = BitConverter.ToUInt32(aReadbuffer, 1);
                                            RetrieveOverclockTuningMessageProcess(NumOfTuningID);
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
                                // The old pipe is closed before the new one is created, since the
                                // server allows a single instance of this pipe name; this runs
                                // after errors and unknown tags as well.
                                StopReceiveRequired();
                                ConnectedFinishEvent(true);
                                Logger.log_info("Finish transferData", GetType().Name, MethodBase.GetCurrentMethod().Name);
                            }
                        }, null);
                }
                catch (Exception e)
                {
                    // Failures while starting the wait are only logged, and no retry is scheduled
                    // from here.
                    Logger.log_info(e.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }

            Logger.log_info("End---", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Start Receive Times.
        /// </summary>
        public override void StartReceiveRequired()
        {
            // Entry point for outside callers and for the reconnect timer; it builds the pipe and
            // begins listening.
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
            ServiceNamedPipeAysncConnect();
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Restart the pipe connection after the timer elapsed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReConnenctXTUService_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            // The timer is stopped so that it fires once; left running, it would rebuild the pipe
            // every second.
            Timer tmr = sender as Timer;
            if (tmr != null)
            {
                tmr.Stop();
            }

            StartReceiveRequired();
            Logger.log_info("End - ", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stop Receive Required.
        /// </summary>
        public override void StopReceiveRequired()
        {
            // Disconnects any client, then closes and disposes the pipe; nothing happens when the
            // field is already null.
            if (namedPipeStreamAsynch != null)
            {
                if (namedPipeStreamAsynch.IsConnected)
                {
                    namedPipeStreamAsynch.Disconnect();
                }

                namedPipeStreamAsynch.Close();
                namedPipeStreamAsynch.Dispose();
                namedPipeStreamAsynch = null;
            }
            namedPipeStreamAsynch = null;
        }

        /// <summary>
        /// Stop Receive All Start item.
        /// </summary>
        public void Close()
        {
            // Releases the pipe first, then the base class's CPU monitor, then the GPU helper.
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
