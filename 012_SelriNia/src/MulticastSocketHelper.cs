/*
 * Discovers peers over UDP multicast and sets up one TCP connection between them, in one of two
 * roles chosen by IsClient. Start collects the up IPv4 wireless and wired adapters and pairs each
 * with its WinRT host name. A host then opens a stream listener per adapter, packs those endpoints
 * into one binary announcement, and resends it to the group every two seconds. A client joins the
 * group, parses each announcement into a DeviceInformation, and reports new devices through
 * MulticastMessageCallback. The first inbound connection on a host stops the listeners and the
 * timer, and SetConnectionRequest then keeps or drops that socket; Stop releases the sockets, the
 * timer and the adapter lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Foundation;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TorvoTix;
using TelvoTro;
using BriveriaWin32API;
using Windows.Networking.Connectivity;

using System.Net.Sockets;
using System.IO;
namespace SelriNia
{
    public class MulticastSocketHelper : BaseSocket
    {

        #region Member Field
        /// <summary>
        /// Kept as a string because WinRT binds and opens output streams by service name; it is
        /// static, so every instance shares one port.
        /// </summary>
        public static string MulticastPort = "30000";
        /// <summary>
        /// The group that a client joins and that a host's announcement stream targets; static, so
        /// shared by every instance.
        /// </summary>
        public static string MulticastAddress = "224.82.79.72";
        /// <summary>
        /// Called with code 1 and the whole device list when a new device is found, and with code 0
        /// and a text from DisplayMessage.
        /// </summary>
        public MulticastMessageNotifyEvent MulticastMessageCallback = null;
        /// <summary>
        /// The one accepted incoming connection; while it is non-null, later connections are
        /// refused in listener_ConnectionReceived, and SetConnectionRequest either hands it on or
        /// clears it.
        /// </summary>
        private StreamSocket socket = null;
        /// <summary>
        /// 記錄網路裝置卡資訊
        /// </summary>
        private List<NetworkInterface> g_NetworkInterfaceList = null;
        /// <summary>
        /// 記錄網路裝置卡的主機名稱資訊
        /// </summary>
        private List<HostNameWithInterface> g_NetworkAdapterHostNameList = null;
        /// <summary>
        /// Devices heard so far; Stop does not clear it, so devices found before a Stop stay known
        /// after the next Start.
        /// </summary>
        private List<DeviceInformation> DeviceInformationList = new List<DeviceInformation>();

        /// <summary>
        /// The encoded announcement, built once in host mode and resent unchanged on each timer
        /// tick.
        /// </summary>
        private byte[] MulticastMesg = null;
        private DatagramSocket MulticastSocket = null;
        /// <summary>
        /// Host-mode timer that drives BroadcastMessage every 2000 ms.
        /// </summary>
        private Timer MulitcastMessageTimer = null;
        /// <summary>
        /// Created lazily by the first BroadcastMessage and reused for every later send until
        /// UninitialMulticastSocket disposes it.
        /// </summary>
        DataWriter g_SendDataWriter = null;
        /// <summary>
        /// 監聽的 socket list
        /// </summary>
        private List<StreamSocketListener> socketlistenerList = null;
        /// <summary>
        /// Win32 ARP request: takes the destination IPv4 address as a uint, fills pMacAddr, updates
        /// PhyAddrLen with the bytes written, and returns 0 on success.
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(uint DestIP, uint SrcIP, byte[] pMacAddr, ref int PhyAddrLen);


        #endregion

        #region Consturct
        //********************************************************************
        //  Public        : MulticastSocketHelper
        //  Parameter     :
        //  Return value  :
        //  Description   : Constructor.
        //********************************************************************
        public MulticastSocketHelper() : base()
        {

        }

        #endregion

        #region Destruction
        //********************************************************************
        //  Public        : ~MulticastSocketHelper
        //  Parameter     :
        //  Return value  :
        //  Description   : Destructor.
        //********************************************************************
        ~MulticastSocketHelper()
        {
            // Releases the timer, listeners and sockets when the object is collected without an
            // explicit Stop.
            this.Stop();
        }
        #endregion

        #region static member method

        /// <summary>
        /// Returns true as soon as any adapter that is up and of type Wireless80211 has at least
        /// one IPv4 unicast address; wired adapters are not counted here.
        /// </summary>
        public  static bool CheckWirlessIsReady()
        {
            bool result = false;
            NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in allNetworkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    foreach (UnicastIPAddressInformation info in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region member field

        /// <summary>
        /// Selects the role that InitialMulticastSocket sets up, so it has to be set before Start.
        /// </summary>
        public bool IsClient { get; set; }
        /// <summary>
        /// Gates the timer callback: ticks send only while this is true, and it is cleared before
        /// teardown so a late tick does nothing.
        /// </summary>
        public bool IsInitialization { get; set; }
        #endregion
        #region class Member
        /// <summary>
        /// Pairs a WinRT host name with the .NET adapter it belongs to, so the host name can be
        /// used for binding and the adapter for its MAC address.
        /// </summary>
        private class HostNameWithInterface
        {
            public HostName hostname;
            public NetworkInterface neworkinterface;
        }
        #endregion
        #region Override Member Method
        /// <summary>
        /// Answers the connection taken by listener_ConnectionReceived: a positive RequestResult
        /// hands the stored socket on with ConnectedClient, while zero or a negative value cancels
        /// its I/O, forgets it so a new connection can be taken, and reports false.
        /// </summary>
        public override void SetConnectionRequest(int RequestResult)
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (socket != null && RequestResult > 0)
            {
                Logger.log_info("Socket Address - " + socket.Information.LocalAddress, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                this.NotifiyEvent(ConnectStatus.ConnectedClient, socket);
            }
            else
            {
                if (socket != null)
                {
                    CancelSocketIO(socket);
                }
                socket = null;
                this.NotifiyEvent(ConnectStatus.ConnectionRequestedResult, false);
            }

            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Starts cancelling pending reads and writes on the socket and logs the outcome when it
        /// arrives; callers do not wait for it, so the socket may still be cancelling when this
        /// returns.
        /// </summary>
        private void CancelSocketIO(StreamSocket streamsocket)
        {
            Logger.log_info("Cancle Socket : " + streamsocket.Information.RemoteAddress + " port : " + streamsocket.Information.RemotePort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (streamsocket == null)
            {
                return;
            }
            TaskCompletionSource<bool> taskResult = new TaskCompletionSource<bool>();
            streamsocket.CancelIOAsync().Completed = ((IAsyncAction asyncInfo, AsyncStatus asyncStatus) =>
            {
                Logger.log_info("Cancle Socket Result : " + asyncStatus.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                taskResult.SetResult(AsyncStatus.Completed == asyncStatus);
            });
        }
        #endregion

        #region Override Base Member Method
        //********************************************************************
        //  Public        : Start
        //  Parameter     :
        //  Return value  : 
        //  Description   : Start multicast on the connected adapters.
        //********************************************************************
        public override void Start()
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Cleared first so no timer tick sends while the adapter lists are being rebuilt.
            this.IsInitialization = false;
            // The enumerator returns wired adapters as well as wireless ones, even though only the
            // wireless type is passed in.
            g_NetworkInterfaceList = EnumeNetworkInterfaceIPAddress(NetworkInterfaceType.Wireless80211);
            if (g_NetworkInterfaceList == null)
            {
                Logger.log_info("Can't find any wireleass adapater on connected status!", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return;
            }
            Logger.log_info("The count of wireless interface (Connected): " + g_NetworkInterfaceList.Count, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            for (int i = 0; i < g_NetworkInterfaceList.Count; i++)
            {
                Logger.log_info("Wireless mac address : " + g_NetworkInterfaceList[i].GetPhysicalAddress(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            if (g_NetworkInterfaceList != null && g_NetworkInterfaceList.Count > 0)
            {
                
                // Adapters with no matching WinRT host name are dropped here, so this list can be
                // shorter than the adapter list.
                g_NetworkAdapterHostNameList = GetNetworkAdapterHostName(g_NetworkInterfaceList);
                for (int i = 0; i < g_NetworkAdapterHostNameList.Count; i++)
                {
                    Logger.log_info("The count of wireless interface (Connected): " + g_NetworkInterfaceList.Count, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            // Sockets are set up only when at least one adapter got a host name; otherwise Start
            // leaves IsInitialization false and nothing is sent or received.
            if (g_NetworkAdapterHostNameList != null && g_NetworkAdapterHostNameList.Count > 0)
            {
                InitialMulticastSocket();
            }
            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        //********************************************************************
        //  Public        : Stop
        //  Parameter     :
        //  Return value  :
        //  Description   : Stop multicast and release the adapter lists.
        //********************************************************************
        public override void Stop()
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Torn down first so the timer and listeners stop before the adapter data they came
            // from is released.
            UninitialMulticastSocket();

            if (g_NetworkAdapterHostNameList != null)
            {
                g_NetworkAdapterHostNameList.Clear();
            }
            if (g_NetworkInterfaceList != null)
            {
                g_NetworkInterfaceList.Clear();
            }
            g_NetworkInterfaceList = null;
            g_NetworkAdapterHostNameList = null;
            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        #endregion
        #region Member Method
        //********************************************************************
        //  Public        : EnumeNetworkInterfaceIPaddress
        //  Parameter     : NetworkInterfaceType
        //  Return value  :
        //  Description   : Connected IPv4 adapters, wireless first, then wired.
        //********************************************************************
        private List<NetworkInterface> EnumeNetworkInterfaceIPAddress(NetworkInterfaceType RequiredInterfaceType)
        {
            // Wireless adapters are added in a first pass and wired ones in a second, so wireless
            // adapters come first; an adapter is added once for each IPv4 address it has, so an
            // adapter with two IPv4 addresses appears twice.
            List<NetworkInterface> networkInterfaces = null;
            networkInterfaces = new List<NetworkInterface>();
            NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in allNetworkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    foreach (UnicastIPAddressInformation info in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            networkInterfaces.Add(networkInterface);
                        }
                    }
                }
            }
            foreach (NetworkInterface networkInterface in allNetworkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up  &&
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {

                    foreach (UnicastIPAddressInformation info in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            networkInterfaces.Add(networkInterface);
                        }
                    }
                }
            }
            return networkInterfaces;
           
        }

        /// <summary>
        /// Matches each adapter to the first WinRT host name on the same adapter, or null when the
        /// input is null or empty.
        /// </summary>
        private List<HostNameWithInterface> GetNetworkAdapterHostName(List<NetworkInterface> NetworkInterfaceList)
        {
            List<HostNameWithInterface> result = null;
            if (NetworkInterfaceList != null && NetworkInterfaceList.Count > 0)
            {
                string adapterName = string.Empty;
                result = new List<HostNameWithInterface>();
                foreach (NetworkInterface item in NetworkInterfaceList)
                {
                    // The host name list is fetched again for each adapter and searched until the
                    // first match.
                    var hostnameList = Windows.Networking.Connectivity.NetworkInformation.GetHostNames();
                    foreach (HostName hostName in hostnameList)
                    {
                        if (hostName != null && hostName.IPInformation != null)
                        {
                            // Guid.ToString gives no braces while NetworkInterface.Id on Windows
                            // is the braced GUID, so braces are added and both sides upper-cased:
                            // adapter id d1e2... becomes {D1E2...} to equal an Id of {d1e2...}.
                            if (("{" + hostName.IPInformation.NetworkAdapter.NetworkAdapterId.ToString().ToUpper() + "}") == item.Id.ToUpper())
                            {
                                result.Add(new HostNameWithInterface()
                                {
                                    hostname = hostName,
                                    neworkinterface = item
                                });
                                break;
                            }
                        }
                    }
                   
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps DataReader.LoadAsync in a Task so the receive handler can block on .Result for the
        /// byte count.
        /// </summary>
        private Task<TaskUIntResult> TaskReader(DataReader dataReader, uint readSize)
        {
            TaskCompletionSource<TaskUIntResult> taskCompletionSource = new TaskCompletionSource<TaskUIntResult>();
            dataReader.LoadAsync(readSize).Completed = new AsyncOperationCompletedHandler<uint>((IAsyncOperation<uint> asyncInfo, AsyncStatus asyncStatus) =>
            {
                TaskUIntResult taskresult = new TaskUIntResult();
                try
                {
                    // The status is set for every outcome, but the byte count only on Completed,
                    // so a cancelled or failed load leaves it unset.
                    taskresult.asyncStatus = asyncStatus;
                    if (asyncStatus == AsyncStatus.Completed)
                    {
                        taskresult.numberofbytes = asyncInfo.GetResults();
                    }
                }
                catch (Exception e)
                {

                }
                finally
                {
                    // Setting the result in finally makes sure the Task completes even when
                    // GetResults throws, so a caller blocking on .Result is not left waiting.
                    taskCompletionSource.SetResult(taskresult);

                }
            });
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Binds MulticastSocket to the given port, on one adapter or on all adapters when
        /// networkAdapter is null, and blocks until the bind finishes; it returns true only when
        /// the bind completes.
        /// </summary>
        private bool BindServiceNameAsync(NetworkAdapter networkAdapter,string MulticastPort)
        {
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            try
            {
                IAsyncAction asyncAction = null;
                if (networkAdapter == null)
                {
                    asyncAction = MulticastSocket.BindServiceNameAsync(MulticastPort);
                }
                else
                {
                    asyncAction = MulticastSocket.BindServiceNameAsync(MulticastPort, networkAdapter);
                }
                asyncAction.Completed = ((IAsyncAction asyncInfo, AsyncStatus asyncStatus) =>
                {
                    // The result is set from the WinRT completion handler, and the .Result below
                    // waits for it.
                    taskCompletionSource.SetResult(asyncStatus == AsyncStatus.Completed);
                });
            }
            catch (Exception e)
            {
                // Bind calls that throw at once also yield false instead of letting the exception
                // reach InitialMulticastSocket.
                taskCompletionSource.SetResult(false);
            }
            return taskCompletionSource.Task.Result;
        }

        /// <summary>
        /// Sends the stored announcement once over a lazily created output stream to the group
        /// address and port.
        /// </summary>
        private uint BroadcastMessage()
        {
            uint result = 0;
            try
            {
                if (g_SendDataWriter == null)
                {
                    // This sending socket is separate from MulticastSocket and is never bound to
                    // an adapter; it is kept alive only through the writer made from its stream.
                    DatagramSocket socket = new DatagramSocket();

                    // Blocks on the WinRT operation; if opening the stream fails, GetOutputStream
                    // yields null and the writer is built on that null.
                    var datastream = GetOutputStream(socket, new HostName(MulticastAddress)).Result;
                    g_SendDataWriter = new DataWriter(datastream);
                }
                if (g_SendDataWriter != null && this.MulticastMesg != null)
                {
                    g_SendDataWriter.WriteBytes(this.MulticastMesg);
                    // The store runs without being awaited, so the timer thread does not wait for
                    // the datagram to go out.
                    g_SendDataWriter.StoreAsync();
                }
            }
            catch (Exception e)
            {
                Logger.log_info(e.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return result;
        }
        /// <summary>
        /// Timer callback, running on a thread-pool thread; the state argument is the helper passed
        /// when the timer was created.
        /// </summary>
        private void MulitcastMessageTimerEvent(object status)
        {
            MulticastSocketHelper current = status as MulticastSocketHelper;
            if (current.IsInitialization)
            {
                current.BroadcastMessage();
                Logger.log_info("BroadcastMessage", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Decodes an announcement: the UTF-16 marker "ValraRen" (16 bytes), a length-prefixed
        /// UTF-16 user name, then records of length-prefixed MAC, length-prefixed address and a
        /// 4-byte port until the buffer ends. It returns null on a wrong marker, on any length that
        /// overruns the buffer, or on an exception.
        /// </summary>
        private DeviceInformation PrasingMulticastMessage(byte[] BufferData)
        {
            int offset = System.Text.Encoding.Unicode.GetByteCount("ValraRen");
            DeviceInformation deviceInformation = null;
            try
            {
                if (BufferData == null || BufferData.Length < offset)
                {
                    return null;
                }
                string commandName = System.Text.Encoding.Unicode.GetString(BufferData, 0, offset);
                // A buffer whose first 16 bytes are not the marker falls through, and
                // deviceInformation stays null.
                if (commandName == "ValraRen")
                {
                    deviceInformation = new DeviceInformation();
                    // For example, with a user name of "ab" the prefix reads 4, and the offset
                    // moves from 16 to 20 and then to 24, where the first record starts.
                    int SizeOfName = ReadFieldSize(BufferData, offset);
                    if (SizeOfName < 0)
                    {
                        return null;
                    }
                    offset += 4;
                    deviceInformation.devicename = System.Text.Encoding.Unicode.GetString(BufferData, offset, SizeOfName);
                    offset += SizeOfName;
                    deviceInformation.listenerdatalist = new List<ListenerData>();
                    int DataSize = 0;
                    // A record is read only while bytes remain, so an announcement with no records
                    // gives a device with an empty listener list.
                    while (offset< BufferData.Length)
                    {
                        ListenerData listenerdata = new ListenerData();
                        DataSize = ReadFieldSize(BufferData, offset);
                        if (DataSize < 0)
                        {
                            return null;
                        }
                        offset += 4;
                        listenerdata.mac = System.Text.Encoding.Unicode.GetString(BufferData, offset, DataSize);
                        offset += DataSize;
                        DataSize = ReadFieldSize(BufferData, offset);
                        if (DataSize < 0)
                        {
                            return null;
                        }
                        offset += 4;
                        listenerdata.address = System.Text.Encoding.Unicode.GetString(BufferData, offset, DataSize);
                        offset += DataSize;
                        // A record cut short before its 4-byte port makes the whole message
                        // invalid and not just that record.
                        if (BufferData.Length - offset < 4)
                        {
                            return null;
                        }
                        listenerdata.port = BitConverter.ToInt32(BufferData, offset);
                        deviceInformation.listenerdatalist.Add(listenerdata);
                        offset += 4;
                    }
                }
            }catch(Exception e) {
                deviceInformation = null;
            }
            return deviceInformation;
        }

        /// <summary>
        /// Reads a 4-byte length at offset and returns -1 if fewer than 4 bytes remain or the
        /// length is negative or runs past the buffer: with a buffer of 30 bytes and offset 20, 10
        /// bytes remain, so only lengths from 0 to 6 pass.
        /// </summary>
        private static int ReadFieldSize(byte[] buffer, int offset)
        {
            if (offset < 0 || buffer.Length - offset < 4)
            {
                return -1;
            }
            // BitConverter uses the machine's byte order, the same order InitialMulticastMessage
            // writes with.
            int size = BitConverter.ToInt32(buffer, offset);
            if (size < 0 || size > buffer.Length - offset - 4)
            {
                return -1;
            }
            return size;
        }

        /// <summary>
        /// Builds the wire form that PrasingMulticastMessage reads: the marker, then the current
        /// Windows user name, then one record per listener, with each string as a 4-byte byte count
        /// followed by its UTF-16 bytes.
        /// </summary>
        private byte[] InitialMulticastMessage(List<ListenerData> listenerdatalist)
        {
            // 1024 is only the starting capacity; the stream grows if the listener list needs
            // more.
            MemoryStream memorystream = new MemoryStream(1024);
            byte[] supportFlagbytes= Encoding.Unicode.GetBytes("ValraRen");
            memorystream.Write(supportFlagbytes, 0, supportFlagbytes.Length);
            supportFlagbytes = Encoding.Unicode.GetBytes(Environment.UserName);
            memorystream.Write(BitConverter.GetBytes(supportFlagbytes.Length), 0, 4);
            memorystream.Write(supportFlagbytes, 0, supportFlagbytes.Length);
            foreach (ListenerData data in listenerdatalist)
            {
                supportFlagbytes = Encoding.Unicode.GetBytes(data.mac);
                memorystream.Write(BitConverter.GetBytes(supportFlagbytes.Length), 0, 4);
                memorystream.Write(supportFlagbytes, 0, supportFlagbytes.Length);
                supportFlagbytes = Encoding.Unicode.GetBytes(data.address);
                memorystream.Write(BitConverter.GetBytes(supportFlagbytes.Length), 0, 4);
                memorystream.Write(supportFlagbytes, 0, supportFlagbytes.Length);
                memorystream.Write(BitConverter.GetBytes(data.port), 0, 4);
            }
            return memorystream.ToArray();
        }

        private void DisplayMessage(string message)
        {
            if (this.MulticastMessageCallback != null)
                this.MulticastMessageCallback.Invoke(0, message);
        }

        private void InitialMulticastSocket()
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Cleared before the sockets exist so nothing is sent or handled halfway through
            // setup.
            this.IsInitialization = false;
            MulticastSocket = new DatagramSocket();
            // Set before any bind, because the socket control options apply only before the socket
            // is bound.
            MulticastSocket.Control.MulticastOnly = true;
            if (IsClient)
            {
                // The handler is attached before binding so datagrams that arrive right after the
                // bind are not missed.
                MulticastSocket.MessageReceived += Socket_MessageReceived;
                if (g_NetworkAdapterHostNameList != null)
                {
                    foreach ( HostNameWithInterface item in g_NetworkAdapterHostNameList)
                    {
                        // The bind result is ignored, so a failed bind on one adapter does not
                        // stop the group join or the setup.
                        BindServiceNameAsync(item.hostname.IPInformation.NetworkAdapter, MulticastPort);
                    }
                }
                MulticastSocket.JoinMulticastGroup(new HostName(MulticastAddress));
                Logger.log_info("Create Message Receive event and join multicast group : " + MulticastAddress+ " : "+ MulticastPort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Only now does the client count as initialised, even if none of the binds
                // succeeded.
                this.IsInitialization = true;
            }
            else
            {
                List<ListenerData> listenerdatalist = null;
                // Listeners must be running first, because the announcement carries their actual
                // ports.
                listenerdatalist = StartListener(g_NetworkAdapterHostNameList);
                if (listenerdatalist != null)
                {
                    MulticastMesg = InitialMulticastMessage(listenerdatalist);
                }
                
                // If no listener could be bound the message stays null, no timer starts, and the
                // host stays uninitialised.
                if (MulticastMesg != null)
                {
                    TimerCallback callbackmethod = new TimerCallback(MulitcastMessageTimerEvent);
                    // Due time 0 sends the first announcement at once; after that it repeats every
                    // 2000 ms, passing this helper as the callback state.
                    MulitcastMessageTimer = new Timer(callbackmethod, this, 0, 2000);
                    IsInitialization = true;
                    Logger.log_info("Repeat send message to remote device : " + MulticastAddress + " : " + MulticastPort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The flag is cleared first so timer ticks stop sending before the writer is disposed.
        /// The host's listeners are stopped too, so their ports take no more connections.
        /// </summary>
        private void UninitialMulticastSocket()
        {
            IsInitialization = false;
            if (this.MulitcastMessageTimer != null)
            {
                // Due time 0 with period 0 allows at most one more tick and no periodic ones; that
                // tick finds IsInitialization false and sends nothing.
                this.MulitcastMessageTimer.Change(0, 0);
            }
            this.MulitcastMessageTimer = null;
            if (socketlistenerList != null)
            {
                // Each listener cancels its I/O and disposes itself later in its completion
                // handler, so they may still be closing when this returns.
                socketlistenerList.ForEach(StopListener);
            }
            socketlistenerList = null;
            if (this.MulticastSocket != null)
            {
                this.MulticastSocket.Dispose();
            }
            this.MulticastSocket = null;

            if (g_SendDataWriter != null)
            {
                g_SendDataWriter.Dispose();
            }
            g_SendDataWriter = null;
            Logger.log_info("End - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Wraps GetOutputStreamAsync in a Task whose result is the stream to hostName on
        /// MulticastPort, or null on any failure status or exception.
        /// </summary>
        private Task<Windows.Storage.Streams.IOutputStream> GetOutputStream(DatagramSocket datagramSocket, HostName hostName)
        {
            TaskCompletionSource<Windows.Storage.Streams.IOutputStream> taskCompletionSource = new TaskCompletionSource<Windows.Storage.Streams.IOutputStream>();
            try
            {
                datagramSocket.GetOutputStreamAsync(hostName, MulticastPort).Completed = new AsyncOperationCompletedHandler<Windows.Storage.Streams.IOutputStream>((IAsyncOperation < Windows.Storage.Streams.IOutputStream> asyncAction, AsyncStatus asyncStatus) =>
                {
                    Windows.Storage.Streams.IOutputStream iOutputStream = null;
                    if (asyncStatus == AsyncStatus.Completed && asyncAction != null)
                    {
                        iOutputStream = asyncAction.GetResults();
                    }
                    taskCompletionSource.SetResult(iOutputStream);
                });
            }
            catch (Exception e)
            {
                taskCompletionSource.SetResult(null);
            }

            return taskCompletionSource.Task;
        }

        #endregion
        #region Socket Method
        private void Socket_MessageReceived(DatagramSocket sender, DatagramSocketMessageReceivedEventArgs args)
        {
            Logger.log_info("Begin  - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Each datagram arrives with its own data stream, so a new reader is made for every
            // message.
            DataReader dataReader = new DataReader(args.GetDataStream());
            // Blocks until up to 1000 bytes are loaded and sizes the buffer to the count actually
            // loaded.
            byte[] DataBuffer = new byte[TaskReader(dataReader, 1000).Result.numberofbytes];
            dataReader.ReadBytes(DataBuffer);
            DeviceInformation newinfomation = PrasingMulticastMessage(DataBuffer);
            if (newinfomation != null)
            {
                // A device counts as known when any of its MACs equals any MAC in the new
                // announcement, so a host re-announced every two seconds is added once and not on
                // every message.
                bool IsFound = false;
                foreach (DeviceInformation Item in this.DeviceInformationList)
                {
                    for (int i=0;i< Item.listenerdatalist.Count;i++)
                    {
                        for (int j = 0; j < newinfomation.listenerdatalist.Count; j++)
                        {
                            IsFound = (Item.listenerdatalist[i].mac == newinfomation.listenerdatalist[j].mac);
                            if (IsFound)
                            {
                                break;
                            }
                        }
                        if (IsFound)
                        {
                            break;
                        }
                    }
                    
                    if (IsFound)
                    {
                        break;
                    }
                }
                if (!IsFound)
                {
                    // The callback gets the whole list and not just the new device, so listeners
                    // can redraw from it directly.
                    this.DeviceInformationList.Add(newinfomation);
                    if (this.MulticastMessageCallback != null)
                        this.MulticastMessageCallback.Invoke(1, this.DeviceInformationList);
                }
            }
            Logger.log_info("End  - DeviceInformationList Is Empty : " + (DeviceInformationList == null),this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
        }


        #endregion

        #region ConnectSocket

        /// <summary>
        /// Resolves an IPv4 address to a MAC with an ARP request and returns lower-case hex with no
        /// separators (6 bytes give 12 characters), or null if the address does not parse or the
        /// request fails.
        /// </summary>
        private string SendArp(string IpAddress)
        {
            string result = null;

            IPAddress addr = null;
            if (IPAddress.TryParse(IpAddress, out addr))
            {
                // The address bytes are copied as they are, so the uint keeps network byte order,
                // which is the form SendARP expects.
                UInt32 dest = BitConverter.ToUInt32(addr.GetAddressBytes(), 0);
                byte[] macAcres = new byte[6];
                int len = macAcres.Length;
                // SrcIP 0 lets Windows pick the local interface to send the request from.
                int sendres = SendARP(dest, 0, macAcres, ref len);
                if (sendres==0)
                {
                    result = "";
                    for (int i=0;i< len; i++)
                    {
                        result += macAcres[i].ToString("x2");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Binds a new listener to one local host name and port and completes with an endpoint pair
        /// that holds that host name on both ends, or null if the bind fails or throws.
        /// </summary>
        private Task<EndpointPair> CreateListenerSocket(HostName localHostInfo, int ListenPort)
        {
            TaskCompletionSource<EndpointPair> taskResult = new TaskCompletionSource<EndpointPair>();
            try
            {
                StreamSocketListener listener = new StreamSocketListener();
                // The handler is attached before binding so no connection can arrive on a listener
                // without it.
                listener.ConnectionReceived += listener_ConnectionReceived;
                listener.BindEndpointAsync(localHostInfo, ListenPort.ToString()).Completed = ((IAsyncAction asyncInfo, AsyncStatus asyncStatus) =>
                 {
                     // The bind status is reported to subscribers before the task result is set,
                     // for success and failure alike.
                     NotifiyEvent(ConnectStatus.ListenerClientConnecting, asyncStatus);
                     if (AsyncStatus.Completed == asyncStatus)
                     {

                         EndpointPair endpointinfo = new EndpointPair(localHostInfo, " ", localHostInfo, " ");
                         taskResult.SetResult(endpointinfo);
                     }
                     else
                     {
                         taskResult.SetResult(null);
                     }
                 });
                // The listener is added as soon as the bind starts and before its result is known,
                // so failed listeners are also stopped during teardown; socketlistenerList must
                // already exist, as StartListener makes sure.
                socketlistenerList.Add(listener);
            }
            catch (Exception e)
            {
                taskResult.SetResult(null);
            }
            return taskResult.Task;
        }

        /// <summary>
        /// 監聽連接請求回應
        /// </summary>
        /// <param name="nicList"></param>
        /// <returns></returns>
        private List<ListenerData> StartListener(List<HostNameWithInterface> nicList)
        {
            Logger.log_info("Begin - ", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (nicList != null && nicList.Count > 0)
            {
                // Each adapter tries ports 30000 to 30009 in order and keeps the first one that
                // binds, so two adapters may both get 30000 when their addresses differ.
                int port = 30000;
                // A new list replaces any earlier one, so listeners from a previous StartListener
                // call are no longer tracked here.
                socketlistenerList = new List<StreamSocketListener>();
                List<ListenerData> result = new List<ListenerData>();
                foreach (HostNameWithInterface item in nicList)
                {
                    port = 30000;
                    EndpointPair end = null;
                    for (int i = 0; i < 10; i++)
                    {
                        // Blocks on each bind in turn, so adapters and ports are tried one after
                        // another and not in parallel.
                        end = CreateListenerSocket(item.hostname, port + i).Result;
                        if (end != null)
                        {
                            // The MAC is the adapter's physical address as upper-case hex without
                            // separators, and this is the value clients use to recognise known
                            // devices.
                            result.Add(new ListenerData() {mac = item.neworkinterface.GetPhysicalAddress().ToString(),address= end.LocalHostName.DisplayName, port = (port + i)  });
                            Logger.log_info("Listener Address : " + end.LocalHostName.DisplayName+ " port : "+( port + i), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                            break;
                        }
                    }
                }
                Logger.log_info("End - list count : " + result.Count.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Returns null and not an empty list when no adapter got a listener, which stops
                // InitialMulticastSocket from building a message or starting the timer.
                if(result.Count>0)
                {
                    return result;
                }
            }
            return null;
        }

        private void listener_ConnectionReceived(StreamSocketListener sender, StreamSocketListenerConnectionReceivedEventArgs args)
        {
            // Only one peer is served: while a socket is held, any later connection has its I/O
            // cancelled and is disposed at once.
            if (socket != null)
            {
                try
                {
                    Logger.log_info("Cancle Socket : " + args.Socket.Information.RemoteAddress + " port : " + args.Socket.Information.RemotePort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    CancelSocketIO(args.Socket);
                    Logger.log_info("Socket .Dispose : " + args.Socket.Information.RemoteAddress+ " port : "+ args.Socket.Information.RemotePort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    args.Socket.Dispose();                    
                }
                catch(Exception e)
                {
                    Logger.log_info(e.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                return;
            }
            else
            {
                // The remote MAC comes from ARP on the remote address, and the same address text
                // becomes the device name.
                RemoteDeviceMacAddress = SendArp(args.Socket.Information.RemoteAddress.ToString());
                this.RemoteDeviceName = args.Socket.Information.RemoteAddress.ToString();
                // The socket is stored before the listeners are stopped, so a connection that
                // arrives while they stop is refused by the branch above.
                socket = args.Socket;
                Logger.log_info("Mac :"+ RemoteDeviceMacAddress + " Address : " + args.Socket.Information.RemoteAddress + " port : " + args.Socket.Information.RemotePort, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }


            // Every listener is stopped, including the one that took this connection; the accepted
            // socket stays open because it is separate from its listener.
            if (socketlistenerList != null && socketlistenerList.Count > 0)
            {
                for (int i = 0; i < socketlistenerList.Count; i++)
                {
                    try
                    {
                        StopListener(socketlistenerList[i]);
                    }
                    catch (Exception e)
                    {
                        Logger.log_info("Stop Listener List : " + e.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            NotifiyEvent(ConnectStatus.StopAdvertisementPublisher, null);
            // Stopping the timer ends the announcements, but IsInitialization stays true.
            if (this.MulitcastMessageTimer != null)
            {
                this.MulitcastMessageTimer.Change(0, 0);
            }
            this.MulitcastMessageTimer = null;
            // Tells subscribers a connection is waiting for a decision, which they give back
            // through SetConnectionRequest.
            NotifiyEvent(ConnectStatus.ComfirmConnectionRequested, null);
        }

        /// <summary>
        /// Cancels the listener's pending accepts and disposes it once the cancel completes;
        /// exceptions from starting the cancel are swallowed so a loop over many listeners keeps
        /// going.
        /// </summary>
        private void StopListener(StreamSocketListener listenter)
        {
            if (listenter != null)
            {
                try
                {
                    listenter.CancelIOAsync().Completed = ((IAsyncAction asyncInfo, AsyncStatus asyncStatus) =>
                    {
                        Logger.log_info("Stop Listener : " + asyncStatus.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        listenter.Dispose();
                    });
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Client side: connects to a host's listener address and port, which a client takes from a
        /// parsed announcement, and reports through ConnectedClient with the socket on success or
        /// null on failure, a bad argument or an exception.
        /// </summary>
        public void StartConnect(string address, string port)
        {
            if (!(string.IsNullOrEmpty(address) || string.IsNullOrEmpty(port)))
            {
                // This local socket hides the field of the same name, so an outgoing connection
                // reaches callers only through the event and does not block later incoming
                // connections.
                StreamSocket socket = new StreamSocket();
                try
                {
                    HostName newhostname = new HostName(address);
                    socket.ConnectAsync(newhostname, port).Completed = new AsyncActionCompletedHandler((IAsyncAction asyncInfo, AsyncStatus asyncStatus) =>
                      {

                          Logger.log_info("Connect Result : " + asyncStatus.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                          if (asyncStatus == AsyncStatus.Completed)
                          {
                              NotifiyEvent(ConnectStatus.ConnectedClient, socket);
                          }
                          else
                          {

                              NotifiyEvent(ConnectStatus.ConnectedClient, null);
                          }
                      });
                }
                catch (Exception e)
                {
                    // Exceptions thrown before the connect starts, such as a malformed host name,
                    // dispose the socket and report null at once.
                    socket.Dispose();
                    socket = null;
                    NotifiyEvent(ConnectStatus.ConnectedClient, null);
                    Logger.log_info("Connect Result : " + e.ToString(), this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            else
            {
                // An empty address or port is reported as a failed connection rather than thrown.
                NotifiyEvent(ConnectStatus.ConnectedClient, null);
            }
        }
        #endregion
    }
}
