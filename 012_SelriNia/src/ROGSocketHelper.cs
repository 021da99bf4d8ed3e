using System;
using System.Threading;
using Windows.Networking.Sockets;
using TorvoTix;

namespace SelriNia
{
    /// <summary>
    /// Opens the transport of the chosen connect mode, asks its owner to confirm each phone that
    /// connects, and keeps the trusted phones in the trust list. Events reach the owner on the thread
    /// that called Start.
    /// </summary>
    public class ROGSocketHelper
    {
        /// <summary>
        /// The request results the desktop UI answers with, the connect status it then shows.
        /// </summary>
        public const Int32 CONNECTED_STATUS = 3;
        public const Int32 CONNECTED_TRUST_STATUS = 4;

        private BaseSocket g_Socket = null;
        private ConnecteionStatusDelegate g_Callback = null;
        private SynchronizationContext g_Context = null;

        /// <summary>
        /// The loopback transport hands its socket over before any confirmation, so it is held
        /// here until the owner answers.
        /// </summary>
        private StreamSocket g_ClientSocket = null;
        private Boolean g_IsWaitConfirm = false;
        private Boolean g_IsTrustDevice = false;

        public String DeviceName
        {
            get
            {
                if (g_Socket != null && g_Socket.RemoteDeviceName != null)
                    return g_Socket.RemoteDeviceName;
                return g_ClientSocket != null ? g_ClientSocket.Information.RemoteAddress.ToString() : null;
            }
        }

        /// <summary>
        /// The phone's MAC address; a transport that has none gives the phone's address instead.
        /// </summary>
        public String DeviceMacAddress
        {
            get
            {
                if (g_Socket != null && g_Socket.RemoteDeviceMacAddress != null)
                    return g_Socket.RemoteDeviceMacAddress;
                return g_ClientSocket != null ? g_ClientSocket.Information.RemoteAddress.ToString() : null;
            }
        }

        public Boolean IsTrustDevice
        {
            get { return g_IsTrustDevice || IsExistDevice; }
        }

        public Boolean IsExistDevice
        {
            get
            {
                TrustDevice[] _devicelist;
                String _mac = DeviceMacAddress;
                if (_mac != null && new TrustDeviceConfigure(XmlHelper.DEFAULT_XML_BASE_PATH, false).GetTrustDeviceList(out _devicelist))
                {
                    foreach (TrustDevice _device in _devicelist)
                    {
                        if (_device.DeviceMacAddress == _mac)
                            return true;
                    }
                }
                return false;
            }
        }

        public void SaveTheDeviceAsTrustDevice()
        {
            TrustDeviceConfigure _configure = new TrustDeviceConfigure(XmlHelper.DEFAULT_XML_BASE_PATH, true);
            if (_configure.AddReleaseFile(new TrustDevice() { DeviceName = DeviceName, DeviceMacAddress = DeviceMacAddress }))
                _configure.SaveConfigureFileWithEncrypt();
        }

        /// <summary>
        /// Bluetooth uses RFCOMM, LAN and hotspot the multicast announcement, any other mode the
        /// loopback listener. A transport that can't start reports _UNABLEINITIALIZATION.
        /// </summary>
        public void Start(NETWORKTYPE networktype, ConnecteionStatusDelegate callback)
        {
            g_Callback = callback;
            g_Context = SynchronizationContext.Current;
            if (networktype == NETWORKTYPE.BLUETOOTH)
            {
                if (!BluetoothSocketHelper.CheckBluetoothIsReady())
                {
                    NotifyEvent(ConnectStatus._UNABLEINITIALIZATION, null);
                    return;
                }
                g_Socket = new BluetoothSocketHelper();
            }
            else if (networktype == NETWORKTYPE.LAN || networktype == NETWORKTYPE.HOTSPOT)
                g_Socket = new MulticastSocketHelper();
            else
                g_Socket = new InfrastructureSocket();
            g_Socket.ConnectionStatusEvent += Socket_ConnectionStatusEvent;
            g_Socket.Start();

            MulticastSocketHelper _multicast = g_Socket as MulticastSocketHelper;
            if (_multicast != null && !_multicast.IsInitialization)
                NotifyEvent(ConnectStatus._UNABLEINITIALIZATION, null);
        }

        public void Stop()
        {
            if (g_Socket != null)
            {
                g_Socket.ConnectionStatusEvent -= Socket_ConnectionStatusEvent;
                g_Socket.Stop();
            }
            g_Socket = null;
            if (g_ClientSocket != null)
                g_ClientSocket.Dispose();
            g_ClientSocket = null;
        }

        /// <summary>
        /// CONNECTED_STATUS accepts the phone, CONNECTED_TRUST_STATUS accepts it as a trusted
        /// device; any other result refuses or drops it, and the transport, which stopped at
        /// that phone, then waits for the next one whatever IsListenAgain says.
        /// </summary>
        public void SetConnectionRequest(Int32 RequestResult, Boolean IsListenAgain)
        {
            Boolean _isaccept = RequestResult == CONNECTED_STATUS || RequestResult == CONNECTED_TRUST_STATUS;
            g_IsTrustDevice = RequestResult == CONNECTED_TRUST_STATUS;
            if (g_ClientSocket != null)
            {
                if (_isaccept && g_IsWaitConfirm)
                    NotifyEvent(ConnectStatus.ConnectedClient, g_ClientSocket);
                else if (!_isaccept)
                {
                    g_ClientSocket.Dispose();
                    g_ClientSocket = null;
                    NotifyEvent(ConnectStatus.ConnectionRequestedResult, false);
                }
                g_IsWaitConfirm = false;
            }
            else if (g_Socket != null)
                g_Socket.SetConnectionRequest(_isaccept ? 1 : 0);

            if (!_isaccept && g_Socket != null)
                g_Socket.Start();
        }

        private void Socket_ConnectionStatusEvent(ConnectStatus connectstatus, Object connectresult)
        {
            if (connectstatus == ConnectStatus.ComfirmConnectionRequested)
            {
                // Bluetooth tells whether the phone was resolved; the multicast helper passes
                // nothing and has resolved it when it found its MAC address.
                if (!(connectresult is Boolean))
                    connectresult = g_Socket.RemoteDeviceMacAddress != null;
            }
            else if (connectstatus == ConnectStatus.ConnectedClient && connectresult is StreamSocket && g_Socket is InfrastructureSocket && g_ClientSocket == null)
            {
                g_ClientSocket = (StreamSocket)connectresult;
                g_IsWaitConfirm = true;
                connectstatus = ConnectStatus.ComfirmConnectionRequested;
                connectresult = true;
            }
            NotifyEvent(connectstatus, connectresult);
        }

        private void NotifyEvent(ConnectStatus connectstatus, Object connectresult)
        {
            ConnecteionStatusDelegate _callback = g_Callback;
            if (_callback == null)
                return;
            // Posted, not sent: the transports raise events while the starting thread may be
            // waiting on them.
            if (g_Context != null)
                g_Context.Post(_ => _callback(connectstatus, connectresult), null);
            else
                _callback(connectstatus, connectresult);
        }
    }
}
