/*
 * Shared base for pipe servers: it holds the tuning object g_VelvoZoClass, which is assigned from
 * outside, and the CPU monitor object g_SyteZoClass, which is created lazily on the first monitor
 * request according to the CPU vendor. GetMonitorInformation serializes the current CPU or GPU
 * status into a reused stream behind a two-byte header, and RetrieveCPUTuning forwards tuning
 * lookups to g_VelvoZoClass. StartXTUService starts the "XTU3SERVICE" Windows service if it is
 * stopped, StopReceiveCUPInformation releases the monitor, and subclasses supply the start and
 * stop of receiving.
 */
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using PriraVan.SyteZoLibrary;
using PriraVan.FentaLio;
using PriveTo.MonitorInformation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.ServiceProcess;

namespace DorraBex.Pipe.MonitorInformation
{
    /// <summary>
    /// Connect Client of named pipe. It's Asynch Connect CPU monitor value. It's will receive from XTU via asynchronous API call.
    /// </summary>
    public abstract class BaseNamedPipeHelper
    {
        /// <summary>
        /// Assigned from outside; when it is null, RetrieveCPUTuning returns null.
        /// </summary>
        public VelvoZoBaseClass g_VelvoZoClass = null;
        public SyteZoBaseClass g_SyteZoClass = null;
        /// <summary>
        /// A single buffer reused by every GetMonitorInformation call and cleared before each use.
        /// </summary>
        MemoryStream writestream = new MemoryStream();

        /// <summary>
        /// Close Named Pipe connection.
        /// </summary>
        public abstract void StopReceiveRequired();

        /// <summary>
        /// Open monitor inforation
        /// </summary>
        public abstract void StartReceiveRequired();

        /// <summary>
        /// Initial CPU Monitor.
        /// </summary>
        /// <returns></returns>
        protected bool InitialCPUMonitor()
        {
            // The previous monitor is released first, so only one is initialized at a time.
            if (g_SyteZoClass != null)
            {
                g_SyteZoClass.UnInitialMonitorHelper();
                g_SyteZoClass = null;
            }

            // Vendor ID 0 picks IntelMonitorClass, and any other value picks AMDMonitorClass.
            if (SyteZoBaseClass.CPUVenderID() == 0)
            {
                g_SyteZoClass = new IntelMonitorClass();
            }
            else
            {
                g_SyteZoClass = new AMDMonitorClass();
            }

            // The new object stays assigned whatever the initialization result is.
            return g_SyteZoClass.InitialMonitorHelper();
        }

        /// <summary>
        /// Retrieve CPU Monitor Information from target server.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        protected byte[] GetMonitorInformation(byte InformationType)
        {
            if (g_SyteZoClass == null)
            {
                // The monitor is only created when none exists, for example on the first call or
                // after StopReceiveCUPInformation.
                InitialCPUMonitor();
            }

            if (writestream == null)
            {
                writestream = new MemoryStream();
            }

            MonitorCoreInformation monitorCoreInformation = null;

            writestream.Position = 0;
            // SetLength(0) drops the bytes of the previous reply, so ToArray returns only this
            // one: 0x0A, the type byte, then the status data.
            writestream.SetLength(0);
            writestream.WriteByte(0xA);
            writestream.WriteByte(InformationType);

            if (g_SyteZoClass != null)
            {
                // Bit 0x2 of the type asks for full information; for example, type 0x22 sets this
                // flag and selects GPU status.
                g_SyteZoClass.IsFullInformation = ((InformationType & 0x2) == 2);

                // Bit 0x20 selects GPU status, and otherwise CPU status is read.
                if ((InformationType & 0x20) == 0x20)
                {
                    monitorCoreInformation = g_SyteZoClass.GetCurrentGPUStatus();
                }
                else
                {
                    monitorCoreInformation = g_SyteZoClass.GetCurrentCPUStatus();
                }

                // A null status leaves the reply at just the two header bytes.
                if (monitorCoreInformation != null)
                {
                    MonitorCoreInformation.WriteToStream(ref monitorCoreInformation, writestream);
                }
            }
            return writestream.ToArray();
        }

        /// <summary>
        /// Retrieve CPU Tuning proposed values.
        /// </summary>
        /// <returns></returns>
        protected List<decimal> RetrieveCPUTuning(uint TuningID, out decimal DefaultValue)
        {
            // DefaultValue stays 0 unless the tuning lookup sets it, and the ?. operator yields a
            // null list when there is no tuning object.
            DefaultValue = 0;
            return g_VelvoZoClass?.GetELVAVELTuningItem(TuningID, ref DefaultValue);
        }

        /// <summary>
        /// Start XTU3SERVICE for clientside connection normally.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        public bool StartXTUService()
        {
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            bool bRetVal = false;
            try
            {
                using (ServiceController sc = new ServiceController("XTU3SERVICE"))
                {
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        bRetVal = true;
                    }
                    else if (sc.Status == ServiceControllerStatus.Stopped || sc.Status == ServiceControllerStatus.StopPending)
                    {
                        sc.Start();
                        // WaitForStatus throws a timeout exception after 20 seconds, and the catch
                        // turns that into false.
                        sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(20));
                        // ServiceController caches the status, so Refresh is needed before it is
                        // checked again.
                        sc.Refresh();

                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            bRetVal = true;
                        }
                    }
                    //Test the service is running.
                    Logger.log_info("ServiceControllerStatus : " + sc.Status, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception e)
            {
                Logger.log_info("Exception : " + e, GetType().Name, MethodBase.GetCurrentMethod().Name);
                bRetVal = false;
            }

            Logger.log_info("End - bRetVal : " + bRetVal, GetType().Name, MethodBase.GetCurrentMethod().Name);

            return bRetVal;
        }

        /// <summary>
        /// Stop CPU Monitor information.
        /// </summary>
        protected void StopReceiveCUPInformation()
        {
            //Stop Asyn reveive Monitor Information
            if (g_SyteZoClass != null)
            {
                // After this, the next GetMonitorInformation call creates and initializes a new
                // monitor.
                g_SyteZoClass.UnInitialMonitorHelper();
            }

            g_SyteZoClass = null;
        }
    }
}
