/*
 * Holds the monitoring and tuning objects that named pipe servers share and builds the data they
 * send, leaving StartReceiveRequired and StopReceiveRequired to subclasses. GetMonitorInformation
 * creates the monitor on demand through InitialCPUMonitor. RetrieveCPUTuning reads values from
 * g_VelvoZoClass, which is set from outside. StartXTUService makes sure a Windows service is
 * running before serving, and StopReceiveCUPInformation releases the monitor so the next request
 * recreates it.
 */
using BriveriaWin32API;
using PriraVan.SyteZoLibrary;
using PriraVan.FentaLio;
using PriveTo.MonitorInformation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceProcess;

namespace DorraBex.Pipe.MonitorInformation
{
    public abstract class BaseNamedPipeHelper
    {
        /// <summary>
        /// Assigned from outside; it supplies the tuning items and the SupportCPUTuning and
        /// SupportGPUTuning flags that the pipe server reads. While it is null, RetrieveCPUTuning
        /// returns null.
        /// </summary>
        public VelvoZoBaseClass g_VelvoZoClass;
        public SyteZoBaseClass g_SyteZoClass;

        public abstract void StopReceiveRequired();

        public abstract void StartReceiveRequired();

        /// <summary>
        /// Releases any existing monitor before replacing it. A monitor is created only when
        /// CPUVenderID returns 0; for any other value the field stays null and false is returned.
        /// If InitialMonitorHelper fails, the instance is still kept and used.
        /// </summary>
        protected bool InitialCPUMonitor()
        {
            if (g_SyteZoClass != null)
            {
                g_SyteZoClass.UnInitialMonitorHelper();
                g_SyteZoClass = null;
            }

            if (SyteZoBaseClass.CPUVenderID() == 0)
                g_SyteZoClass = new IntelMonitorClass();
            else
                return false;

            return g_SyteZoClass.InitialMonitorHelper();
        }

        /// <summary>
        /// Reply: 0x0A, the type byte, then the serialized status. Bit 0x02 selects full
        /// information; bit 0x20 selects GPU status instead of CPU. When no monitor exists, nothing
        /// is written after the header. The stream is reused across calls and emptied first, so
        /// the reply holds only what this call wrote.
        /// </summary>
        protected byte[] GetMonitorInformation(byte InformationType)
        {
            // If InitialCPUMonitor leaves the field null, each later call tries again and the
            // reply holds only the two header bytes.
            if (g_SyteZoClass == null)
            {
                InitialCPUMonitor();
            }

            if (writestream == null)
                writestream = new MemoryStream();

            MonitorCoreInformation monitorInformation = null;
            writestream.SetLength(0x0);
            writestream.WriteByte(0x0A);
            writestream.WriteByte(InformationType);

            if (g_SyteZoClass != null)
            {
                // The flag is set on the shared monitor for each call and stays set until the next
                // call. Example: type 0x22 asks for full GPU status, 0x02 for full CPU status, and
                // 0x01 for CPU status without full information.
                g_SyteZoClass.IsFullInformation = ((InformationType & 0x02) == 0x02);
                if ((InformationType & 0x20) == 0x20)
                {
                    monitorInformation = g_SyteZoClass.GetCurrentGPUStatus();
                }
                else
                {
                    monitorInformation = g_SyteZoClass.GetCurrentCPUStatus();
                }

                if (monitorInformation != null)
                {
                    MonitorCoreInformation.WriteToStream(ref monitorInformation, writestream);
                }
            }
            return writestream.ToArray();
        }

        /// <summary>
        /// Returns null with DefaultValue 0 when no tuning object is set; RetrieveCPUTuningInfo
        /// turns null into a reply with length 0.
        /// </summary>
        protected List<decimal> RetrieveCPUTuning(uint TuningID, out decimal DefaultValue)
        {
            DefaultValue = 0;
            if (g_VelvoZoClass != null)
            {
                return g_VelvoZoClass.GetELVAVELTuningItem(TuningID, out DefaultValue);
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the service ends up running. A running service returns at once; a
        /// stopped or stopping one is started and waited on for up to 20 s. Any other state, such
        /// as start pending or paused, returns false without waiting. Errors, such as a missing
        /// service or the wait timing out, are caught and give false.
        /// </summary>
        public bool StartXTUService()
        {
            Logger.log_info("Begin - ", GetType().Name, MethodBase.GetCurrentMethod().Name);

            bool bRetVal = false;
            try
            {
                using (ServiceController serviceController = new ServiceController("XTU3SERVICE"))
                {
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        bRetVal = true;
                    }
                    else if (serviceController.Status == ServiceControllerStatus.Stopped ||
                              serviceController.Status == ServiceControllerStatus.StopPending)
                    {
                        serviceController.Start();
                        serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 20));
                        serviceController.Refresh();
                        if (serviceController.Status == ServiceControllerStatus.Running)
                        {
                            bRetVal = true;
                        }
                    }
                    Logger.log_info("ServiceControllerStatus : " + serviceController.Status, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                Logger.log_info("Exception : " + ex.ToString(), GetType().Name, MethodBase.GetCurrentMethod().Name);
                bRetVal = false;
            }
            Logger.log_info("End - bRetVal : " + bRetVal, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return bRetVal;
        }

        /// <summary>
        /// Releases the monitor and clears the field; the next GetMonitorInformation call recreates
        /// it.
        /// </summary>
        protected void StopReceiveCUPInformation()
        {
            if (g_SyteZoClass != null)
            {
                g_SyteZoClass.UnInitialMonitorHelper();
            }
            g_SyteZoClass = null;
        }

        /// <summary>
        /// Reused by each GetMonitorInformation call and emptied at its start. ToArray returns a
        /// copy, so earlier replies keep their data when the buffer is overwritten.
        /// </summary>
        private MemoryStream writestream = new MemoryStream();
    }
}
