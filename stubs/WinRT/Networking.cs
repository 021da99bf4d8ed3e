// Stand-in for WinRT Windows.Networking(.Connectivity, .Sockets) (not available to net48 on this
// machine), over System.Net.Sockets: StreamSocket(Listener) over TCP, DatagramSocket over UDP with
// multicast. A listener bound by service name is an RFCOMM channel (see Devices.cs): it listens on
// the loopback interface only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Storage.Streams;

namespace Windows.Networking
{
    public sealed class HostName
    {
        public HostName(string hostName) { DisplayName = hostName; }

        public string DisplayName { get; private set; }

        public IPInformation IPInformation { get; internal set; }

        public override string ToString() { return DisplayName; }
    }

    public sealed class EndpointPair
    {
        public EndpointPair(HostName localHostName, string localServiceName, HostName remoteHostName, string remoteServiceName)
        {
            // Only the local host name is kept; the other three arguments, which WinRT exposes as
            // properties, are dropped.
            LocalHostName = localHostName;
        }

        public HostName LocalHostName { get; private set; }
    }
}

namespace Windows.Networking.Connectivity
{
    public static class NetworkInformation
    {
        /// <summary>The IPv4 addresses of the adapters that are up, each with its adapter.</summary>
        public static IReadOnlyList<HostName> GetHostNames()
        {
            List<HostName> result = new List<HostName>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                // An adapter is skipped only when it is neither up nor loopback, and only IPv4
                // addresses are returned, while WinRT also lists IPv6 addresses.
                if (item.OperationalStatus != OperationalStatus.Up && item.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation address in item.GetIPProperties().UnicastAddresses)
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        result.Add(new HostName(address.Address.ToString()) { IPInformation = new IPInformation(new NetworkAdapter(item, address.Address)) });
            }
            return result;
        }
    }

    public sealed class IPInformation
    {
        internal IPInformation(NetworkAdapter adapter) { NetworkAdapter = adapter; }

        public NetworkAdapter NetworkAdapter { get; private set; }
    }

    public sealed class NetworkAdapter
    {
        internal readonly IPAddress Address;

        internal NetworkAdapter(NetworkInterface item, IPAddress address)
        {
            Address = address;
            // Windows names an interface by its GUID; elsewhere the name is hashed into one.
            Guid id;
            NetworkAdapterId = Guid.TryParse(item.Id, out id) ? id
                : new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(item.Id)));
        }

        public Guid NetworkAdapterId { get; private set; }
    }
}

namespace Windows.Networking.Sockets
{
    public sealed class StreamSocketInformation
    {
        internal StreamSocketInformation(Socket socket)
        {
            IPEndPoint local = socket == null ? null : socket.LocalEndPoint as IPEndPoint;
            IPEndPoint remote = socket == null ? null : socket.RemoteEndPoint as IPEndPoint;
            if (local != null) LocalAddress = new HostName(local.Address.ToString());
            if (remote != null) { RemoteAddress = RemoteHostName = new HostName(remote.Address.ToString()); RemotePort = remote.Port.ToString(); }
        }

        public HostName LocalAddress { get; private set; }
        public HostName RemoteAddress { get; private set; }
        public HostName RemoteHostName { get; private set; }
        public string RemotePort { get; private set; }
    }

    public sealed class StreamSocket : IDisposable
    {
        private TcpClient client;

        public StreamSocket() { Information = new StreamSocketInformation(null); }

        internal StreamSocket(TcpClient accepted) { Attach(accepted); }

        private void Attach(TcpClient connected)
        {
            client = connected;
            Information = new StreamSocketInformation(connected.Client);
        }

        public StreamSocketInformation Information { get; private set; }

        public IInputStream InputStream { get { return new ByteStream(client.GetStream()); } }

        public IOutputStream OutputStream { get { return new ByteStream(client.GetStream()); } }

        /// <summary>A port number connects over TCP; another service name is an advertised RFCOMM service.</summary>
        public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            return AsyncTask.Run(() =>
            {
                int port;
                // A numeric name is a TCP port on the host. Any other name is looked up only among
                // services advertised in this process, and in that case the host name is not used.
                IPEndPoint rfcomm = int.TryParse(remoteServiceName, out port) ? null : RfcommServiceProvider.Find(remoteServiceName);
                TcpClient connecting = new TcpClient(AddressFamily.InterNetwork);
                if (rfcomm != null) connecting.Connect(rfcomm);
                else connecting.Connect(remoteHostName.DisplayName, port);
                Attach(connecting);
            });
        }

        /// <summary>Completes at once: the stand-in keeps no pending reads or writes to cancel.</summary>
        public IAsyncAction CancelIOAsync() { return AsyncTask.Done(() => true); }

        public void Dispose() { if (client != null) client.Close(); }
    }

    public sealed class StreamSocketListenerConnectionReceivedEventArgs
    {
        internal StreamSocketListenerConnectionReceivedEventArgs(StreamSocket socket) { Socket = socket; }

        public StreamSocket Socket { get; private set; }
    }

    public sealed class StreamSocketListener : IDisposable
    {
        private TcpListener listener;

        public event TypedEventHandler<StreamSocketListener, StreamSocketListenerConnectionReceivedEventArgs> ConnectionReceived;

        internal IPEndPoint LocalEndPoint { get { return (IPEndPoint)listener.LocalEndpoint; } }

        public IAsyncAction BindEndpointAsync(HostName localHostName, string localServiceName)
        {
            return AsyncTask.Run(() => Listen(IPAddress.Parse(localHostName.DisplayName), int.Parse(localServiceName)));
        }

        /// <summary>The service name is an RFCOMM service id: the channel listens on loopback.</summary>
        public IAsyncAction BindServiceNameAsync(string localServiceName)
        {
            // localServiceName is ignored, and port 0 lets the system pick a port on loopback
            // only; WinRT binds the named port on all interfaces.
            return AsyncTask.Run(() => Listen(IPAddress.Loopback, 0));
        }

        private void Listen(IPAddress address, int port)
        {
            TcpListener bound = new TcpListener(address, port);
            // As on Windows, the port of a closed listener binds again while its connections wait
            // out TIME_WAIT.
            bound.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            bound.Start();
            listener = bound;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        StreamSocket socket = new StreamSocket(bound.AcceptTcpClient());
                        Task.Run(() => ConnectionReceived?.Invoke(this, new StreamSocketListenerConnectionReceivedEventArgs(socket)));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>Stops taking connections.</summary>
        public IAsyncAction CancelIOAsync() { return AsyncTask.Done(() => { Dispose(); return true; }); }

        public void Dispose() { if (listener != null) listener.Stop(); }
    }

    public sealed class DatagramSocketControl
    {
        public bool MulticastOnly { get; set; }
    }

    public sealed class DatagramSocketMessageReceivedEventArgs
    {
        /// <summary>
        /// Only the payload is exposed; the sender's address, which WinRT gives as RemoteAddress
        /// and RemotePort, is read in Receive but not passed on.
        /// </summary>
        private readonly byte[] data;

        internal DatagramSocketMessageReceivedEventArgs(byte[] data) { this.data = data; }

        public IInputStream GetDataStream() { return new ByteStream(new MemoryStream(data, false)); }
    }

    public sealed class DatagramSocket : IDisposable
    {
        /// <summary>
        /// The interface multicast is sent from (null: the system's choice). Not a WinRT member: a
        /// setting that points the stand-in at this machine's loopback interface.
        /// </summary>
        public static IPAddress MulticastInterface = null;

        private readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        private IPAddress boundAdapter = IPAddress.Any;

        public DatagramSocket() { Control = new DatagramSocketControl(); }

        public DatagramSocketControl Control { get; private set; }

        public event TypedEventHandler<DatagramSocket, DatagramSocketMessageReceivedEventArgs> MessageReceived;

        public IAsyncAction BindServiceNameAsync(string localServiceName) { return BindServiceNameAsync(localServiceName, null); }

        /// <summary>Binds the port; an adapter is where multicast groups are then joined.</summary>
        public IAsyncAction BindServiceNameAsync(string localServiceName, NetworkAdapter adapter)
        {
            return AsyncTask.Run(() =>
            {
                if (Control.MulticastOnly)
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // The socket binds to all interfaces whatever adapter is given. The adapter only
                // sets the interface JoinMulticastGroup uses, so joins must come after this task
                // ends, unlike WinRT, which binds to the adapter itself.
                socket.Bind(new IPEndPoint(IPAddress.Any, int.Parse(localServiceName)));
                if (adapter != null) boundAdapter = adapter.Address;
                Task.Factory.StartNew(Receive, TaskCreationOptions.LongRunning);
            });
        }

        private void Receive()
        {
            byte[] buffer = new byte[65536];
            try
            {
                while (true)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref from);
                    byte[] data = new byte[length];
                    Array.Copy(buffer, data, length);
                    Task.Run(() => MessageReceived?.Invoke(this, new DatagramSocketMessageReceivedEventArgs(data)));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public void JoinMulticastGroup(HostName host)
        {
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(host.DisplayName), boundAdapter));
        }

        /// <summary>Each store on the stream is one datagram to the host and port.</summary>
        public IAsyncOperation<IOutputStream> GetOutputStreamAsync(HostName remoteHostName, string remoteServiceName)
        {
            return AsyncTask.Run(() =>
            {
                if (MulticastInterface != null)
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, MulticastInterface.GetAddressBytes());
                IPEndPoint to = new IPEndPoint(IPAddress.Parse(remoteHostName.DisplayName), int.Parse(remoteServiceName));
                return (IOutputStream)new ByteStream(null, data => socket.SendTo(data, to));
            });
        }

        public void Dispose() { socket.Close(); }
    }
}
