/*
 * Runs an RFCOMM Bluetooth server that handles one incoming client at a time.
 * CheckBluetoothIsReady first makes sure the Windows Bluetooth service is running and the radio is
 * switched on. Start then creates a service provider for a fixed UUID, binds a
 * StreamSocketListener to its service id, attaches a service-name SDP record and begins
 * advertising. When a client connects, the listener handler stores the socket and remote device,
 * stops advertising and asks subscribers through ComfirmConnectionRequested whether to keep it.
 * The owner answers through SetConnectionRequest, which either hands the socket out with
 * ConnectedClient or discards it. Every Windows Runtime call is made blocking with the same
 * Completed handler and TaskCompletionSource pattern that the base class uses.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Radios;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Rfcomm;
using BriveriaWin32API;

namespace SelriNia
{
    public class BluetoothSocketHelper : BaseSocket
    {
        #region Private Static Variable

        // Define RFCOMM GUID
        private class Constants
        {
            // The custom service Uuid
            public static readonly Guid RfcommChatServiceUuid = Guid.Parse("FBF8EC78-2204-4BF8-B894-EE7DB901DA39");
            // The id of the Service Name SDP attribute
            public const UInt16 SdpServiceNameAttributeId = 0x100;

            // The SDP Type of the Service Name SDP attribute. The first byte in the SDP Attribute encodes the SDP Attribute Type as follows :
            //    -  the Attribute Type size in the least significant 3 bits,
            //    -  the SDP Attribute Type value in the most significant 5 bits.
            public const byte SdpServiceNameAttributeType = (4 << 3) | 5;

            // The value of the Service Name SDP attribute
            public const string SdpServiceName = "ROG Gaming Center Bluetooth Service";
        }
        #endregion

        // For BT Service
        private StreamSocketListener g_SocketListener = null;
        /// <summary>
        /// Set by Start and cleared by Stop or StopListener; while non-null, advertising may still
        /// be running.
        /// </summary>
        private RfcommServiceProvider g_BluetoothServiceProvider = null;
        /// <summary>
        /// Socket and device of the pending or accepted client. Both are filled by the connection
        /// handler and released by a rejecting SetConnectionRequest.
        /// </summary>
        private StreamSocket socket = null;
        private BluetoothDevice device = null;

        /// <summary>
        /// Returns true only when the Windows service is running or starting and a Bluetooth radio
        /// exists that reads as On after an attempt to switch it on.
        /// </summary>
        public static bool CheckBluetoothIsReady()
        {
            bool itemp = false;
            itemp = StartBluetoothService();
            if (itemp)
            {
                // 檢查射頻設備
                var BluetoothRadio = BaseSocket.GetRadioDevice(RadioKind.Bluetooth);
                // A machine with no Bluetooth radio ends the check with false even though the
                // service started. Otherwise the radio is switched on if needed; the returned
                // access status is not checked, and readiness is judged only by reading State
                // again afterwards.
                if (BluetoothRadio == null)
                    return false;

                // 啟動射頻設備
                if (BluetoothRadio.State != RadioState.On)
                    BaseSocket.SetRadioStatus(BluetoothRadio, RadioState.On);
                // 使否為開啟狀態
                itemp = (BluetoothRadio.State == RadioState.On);

            }

            return itemp;
        }


        #region Private Static Function
        // 開啟Bluetooth Service
        private static bool StartBluetoothService()
        {
            bool bTemp = false;
            BriveriaWin32API.Logger.log_info("Begin - ", "StartBluetoothService", System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // The controller is disposed by the using block. A missing service or insufficient
                // rights throws here, which ends in the catch with false.
                using (System.ServiceProcess.ServiceController ctrl = new System.ServiceProcess.ServiceController("bthserv"))
                {
                    if (ctrl.Status == System.ServiceProcess.ServiceControllerStatus.Stopped ||
                        ctrl.Status == System.ServiceProcess.ServiceControllerStatus.StopPending)
                    {
                        ctrl.Start();
                        // Waits at most three seconds. If Running is not reached in time,
                        // WaitForStatus throws; the exception is logged below and the method
                        // returns false.
                        ctrl.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, new TimeSpan(0, 0, 3));
                        // ServiceController caches Status, so Refresh is needed before the check
                        // below can see the new state.
                        ctrl.Refresh();
                    }

                    // StartPending counts as success, so true does not guarantee that the service
                    // is fully up yet.
                    bTemp = ctrl.Status == System.ServiceProcess.ServiceControllerStatus.Running || ctrl.Status == System.ServiceProcess.ServiceControllerStatus.StartPending;
                    BriveriaWin32API.Logger.log_info("StartBluetoothService : " + ctrl.Status.ToString(), "StartBluetoothService", System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                BriveriaWin32API.Logger.log_info("Exception : " + ex.ToString(), "StartBluetoothService", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            BriveriaWin32API.Logger.log_info("End - ", "StartBluetoothService", System.Reflection.MethodBase.GetCurrentMethod().Name);
            return bTemp;
        }
        #endregion

       

        #region Constructor
        public BluetoothSocketHelper()
        {

        }

        #endregion




        #region BT Function

        /// <summary>
        /// Creates the RFCOMM provider synchronously. It returns null if creation is cancelled,
        /// fails or throws, and Start then skips binding and advertising.
        /// </summary>
        private RfcommServiceProvider CreateRfcommServiceProvider(Guid Id)
        {
            RfcommServiceProvider RfcommService = null;
            TaskCompletionSource<RfcommServiceProvider> taskResult = new TaskCompletionSource<RfcommServiceProvider>();

            RfcommServiceProvider.CreateAsync(RfcommServiceId.FromUuid(Id)).Completed =
                             (asyncInfo, asyncStatus) =>
                             {
                                 try
                                 {
                                     if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                     {
                                         RfcommService = asyncInfo.GetResults();
                                     }
                                 }
                                 catch (Exception)
                                 {
                                 }
                                 finally
                                 {
                                     // Setting the result in finally guarantees that the blocking
                                     // wait below always returns.
                                     taskResult.SetResult(RfcommService);
                                 }

                             };

            return taskResult.Task.Result;
        }

        /// <summary>
        /// Despite the name, this blocks until binding finishes. The ConnectionReceived handler is
        /// attached only after a successful bind; on any failure the method returns null instead of
        /// the listener.
        /// </summary>
        private StreamSocketListener BindServiceNameAsync(String Id)
        {
            TaskCompletionSource<StreamSocketListener> taskResult = new TaskCompletionSource<StreamSocketListener>();
            StreamSocketListener socketListener = new StreamSocketListener();
            socketListener.BindServiceNameAsync(Id).Completed =
                                 (asyncInfo, asyncStatus) =>
                                 {
                                     try
                                     {
                                         if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                         {
                                             socketListener.ConnectionReceived += listener_ConnectionReceived;
                                         }
                                         else
                                             socketListener = null;
                                     }
                                     catch (Exception)
                                     {
                                         socketListener = null;
                                     }
                                     finally
                                     {
                                         taskResult.SetResult(socketListener);
                                     }

                                 };

            return taskResult.Task.Result;
        }

        /// <summary>
        /// Resolves the remote host name of an incoming socket to a BluetoothDevice, blocking until
        /// done, and yields null on failure or exception.
        /// </summary>
        private BluetoothDevice FromHostNameAsync(HostName RemoteHostName)
        {
            TaskCompletionSource<BluetoothDevice> taskResult = new TaskCompletionSource<BluetoothDevice>();
            StreamSocketListener socketListener = new StreamSocketListener();
            BluetoothDevice.FromHostNameAsync(RemoteHostName).Completed =
                                 (asyncInfo, asyncStatus) =>
                                 {
                                     BluetoothDevice dev = null;
                                     try
                                     {
                                         if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                         {
                                             dev = asyncInfo.GetResults();
                                         }
                                     }
                                     catch (Exception)
                                     {
                                         dev = null;
                                     }
                                     finally
                                     {
                                         taskResult.SetResult(dev);
                                     }

                                 };

            return taskResult.Task.Result;
        }

        /// <summary>
        /// Builds the raw Service Name record as one type byte, one length byte and the UTF-8 text,
        /// then registers it under the Service Name attribute id. The length byte is the string's
        /// character count, which equals the UTF-8 byte count only while the name is ASCII and
        /// shorter than 256 characters.
        /// </summary>
        private void InitializeServiceSdpAttributes(RfcommServiceProvider rfcommProvider)
        {
            DataWriter sdpWriter = new DataWriter();
            // Write the Service Name Attribute.
            sdpWriter.WriteByte(Constants.SdpServiceNameAttributeType);

            // The length of the UTF-8 encoded Service Name SDP Attribute.
            sdpWriter.WriteByte((byte)Constants.SdpServiceName.Length);

            // The UTF-8 encoded Service Name value.
            sdpWriter.UnicodeEncoding = UnicodeEncoding.Utf8;
            sdpWriter.WriteString(Constants.SdpServiceName);

            // Set the SDP Attribute on the RFCOMM Service Provider.
            rfcommProvider.SdpRawAttributes.Add(Constants.SdpServiceNameAttributeId, sdpWriter.DetachBuffer());
        }

        /// <summary>
        /// status records the last step reached. The single event raised in finally therefore tells
        /// subscribers how far startup got, or carries the exception text.
        /// </summary>
        public override void Start()
        {
            string status = "Initial Bluetooth";

            try
            {
                status = "Check Bluetooth - On";
                /*
                * Initialize Advertising variables
                */
                // Initialize custom BRIVERIA GAMING CENTER BLUETOOTH SERVICE
                g_BluetoothServiceProvider = CreateRfcommServiceProvider(Constants.RfcommChatServiceUuid);
                status = "CreateRfcommServiceProvider";
                // If provider creation failed, nothing is bound or advertised, and the event
                // reports CreateRfcommServiceProvider as the last step.
                if (g_BluetoothServiceProvider != null)
                    // 註冊BT Service
                    g_SocketListener = BindServiceNameAsync(g_BluetoothServiceProvider.ServiceId.AsString());
                // 廣播
                if (g_BluetoothServiceProvider != null && g_SocketListener != null)
                {
                    // Set the SDP attributes and start Bluetooth advertising
                    InitializeServiceSdpAttributes(g_BluetoothServiceProvider);
                    // The listener must already be bound and the SDP attribute set before
                    // advertising starts; true asks for the radio to be discoverable.
                    g_BluetoothServiceProvider.StartAdvertising(g_SocketListener, true);
                    status = "StartAdvertising";
                }
            }
            catch (Exception ex)
            {
                status = ex.ToString();
            }
            finally
            {
                // 提示
                NotifiyEvent(ConnectStatus.AdvertisementPublisherStatusChange, status);
            }
        }


        /// <summary>
        /// Starts cancelling pending I/O on the listener and returns without waiting for that to
        /// finish.
        /// </summary>
        private void CancelListenerIO(StreamSocketListener listener)
        {
            if (listener == null)
                return;

            TaskCompletionSource<bool> taskResult = new TaskCompletionSource<bool>();
            listener.CancelIOAsync().Completed =
                                 (asyncInfo, asyncStatus) =>
                                 {
                                     taskResult.SetResult(asyncStatus == Windows.Foundation.AsyncStatus.Completed);
                                 };
            
        }

        /// <summary>
        /// Starts cancelling pending I/O on the socket and returns without waiting for completion.
        /// </summary>
        private void CancelSocketIO(StreamSocket streamsocket)
        {
            if (streamsocket == null)
                return;
            TaskCompletionSource<bool> taskResult = new TaskCompletionSource<bool>();
            streamsocket.CancelIOAsync().Completed =
                                 (asyncInfo, asyncStatus) =>
                                 {
                                     taskResult.SetResult(asyncStatus == Windows.Foundation.AsyncStatus.Completed);
                                 };
        }
        /// <summary>
        /// Full teardown: stops advertising, cancels and disposes the listener, and clears both
        /// fields. Unlike StopListener, it raises no status event.
        /// </summary>
        public override void Stop()
        {
            //停止廣播
            if (g_BluetoothServiceProvider != null)
            {
                g_BluetoothServiceProvider.StopAdvertising();
            }
            g_BluetoothServiceProvider = null;


            CancelListenerIO(g_SocketListener);
            if (g_SocketListener != null)
                g_SocketListener.Dispose();
            g_SocketListener = null;
        }

        /// <summary>
        /// Stops advertising but keeps the bound listener and the current socket; only the provider
        /// is dropped. It then raises StopAdvertisementPublisher so the owner learns that
        /// advertising ended.
        /// </summary>
        public void StopListener()
        {
            //停止廣播
            if (g_BluetoothServiceProvider != null)
            {
                g_BluetoothServiceProvider.StopAdvertising();
            }
            g_BluetoothServiceProvider = null;


            NotifiyEvent(ConnectStatus.StopAdvertisementPublisher, null);
        }

        /// <summary>
        /// Takes the last 17 characters of the device id, the length of a colon-separated MAC such
        /// as aa:bb:cc:dd:ee:ff. An id of 17 characters or fewer yields an empty string, and a null
        /// id throws.
        /// </summary>
        private String CaptureMacAddress(String id)
        {
            if (id.Length > 17)
                return id.Substring(id.Length - 17);
            else
                return String.Empty;
        }

        /// <summary>
        /// A positive RequestResult accepts the pending client, but only if both the socket and the
        /// device were captured. In every other case, including zero or negative values, the client
        /// is dropped and ConnectionRequestedResult is raised with false.
        /// </summary>
        public override void SetConnectionRequest(int RequestResult)
        {
            if ( (socket != null) && (device != null) && RequestResult > 0)
            {
                Logger.log_info("Socket Address - " + socket.Information.LocalAddress, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                Logger.log_info("Remote Host Name - " + device.HostName.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                Logger.log_info("Remote Service Name - " + device.BluetoothAddress, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The socket is handed to the event subscriber; on this path the class keeps its
                // reference and does not dispose it.
                NotifiyEvent(ConnectStatus.ConnectedClient, socket);
            }
            else
            {
                if (socket != null)
                {
                    // Pending I/O is asked to cancel before the socket is disposed.
                    CancelSocketIO(socket);
                    socket.Dispose();
                }
                socket = null;

                if (device != null)
                device.Dispose();
                 device = null;
                NotifiyEvent(ConnectStatus.ConnectionRequestedResult, false); 
            }
        }

        #endregion

        #region Event



        /// <summary>
        /// Handles an incoming RFCOMM connection. The socket is stored even when the device lookup
        /// fails, and the confirmation event carries true only if the device was resolved.
        /// </summary>
        private void listener_ConnectionReceived(StreamSocketListener sender, StreamSocketListenerConnectionReceivedEventArgs args)
        {
            try
            {


                socket = args.Socket;
                if (socket != null)
                {
                    // This lookup blocks on the listener's callback thread. A null result leaves
                    // the name and MAC properties at their previous values.
                    device = FromHostNameAsync(socket.Information.RemoteHostName);
                    if (device != null)
                    {
                        RemoteDeviceName = device.Name;
                        RemoteDeviceMacAddress = CaptureMacAddress(device.DeviceId);
                    }
                }

                // 是否要建立連線
                NotifiyEvent(ConnectStatus.ComfirmConnectionRequested,( device != null));

                

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even if the lookup throws, so advertising ends after the first connection
                // attempt, whether or not that attempt succeeded.
                StopListener();
            }


        }
        #endregion

    }

}
