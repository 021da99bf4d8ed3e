// 015 ROGGCAndroidService's bridge (WPF aside): the socket façade over 012's loopback listener with
// the trust list, and the protocol engine on a connected socket. Nothing leaves 127.0.0.0/8.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PriveTo.MonitorInformation;
using SelriNia;
using TorvoTix;
using TorvoTix.ELVAVELMachineInformationXMLHelper;
using Windows.Networking;
using Windows.Networking.Sockets;
using Xunit;

public class ROGGCAndroidServiceTests : IDisposable
{
    // The trust lists go to a folder of this class's own, as on a machine with no suite data yet.
    readonly string dir = Path.Combine(Path.GetTempPath(), "ROGGCAndroidServiceTests_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Kept so Dispose can put the static base path back once the test is done.
    /// </summary>
    readonly string savedXmlBase = XmlHelper.DEFAULT_XML_BASE_PATH;

    public ROGGCAndroidServiceTests()
    {
        Directory.CreateDirectory(dir);
        XmlHelper.DEFAULT_XML_BASE_PATH = dir;
    }

    public void Dispose()
    {
        XmlHelper.DEFAULT_XML_BASE_PATH = savedXmlBase;
        // Removes the folder with everything the test saved in it, trust lists included.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Takes events in the order they were raised and waits up to 10 seconds for each one. Every
    /// event whose status is not the one wanted is dropped, so a later call cannot see it. If no
    /// match comes in time, it throws a TimeoutException named after the status.
    /// </summary>
    static Tuple<ConnectStatus, object> Next(BlockingCollection<Tuple<ConnectStatus, object>> events, ConnectStatus status)
    {
        Tuple<ConnectStatus, object> item;
        while (events.TryTake(out item, 10000))
            if (item.Item1 == status)
                return item;
        throw new TimeoutException(status.ToString());
    }

    // InfrastructureSocket.Start looks for a loopback adapter that reports Up, which Mono's does
    // not; this one listens on the address Start would have found.
    class LoopbackSocket : InfrastructureSocket
    {
        public override void Start() { StartListener(new List<string> { "127.0.0.1" }); }
    }

    // The bridge listens on loopback for a model with no trust list yet, and the phone connects.
    static Tuple<ConnectStatus, object> PhoneAsksToConnect(string model, ROGSocketHelper helper, TcpClient phone, BlockingCollection<Tuple<ConnectStatus, object>> events)
    {
        // The product name read from the BIOS serves as the model. The fresh folder holds no trust
        // list for it, so the phone has to be confirmed.
        TorvoTixTests.SetBios("SystemProductName", model);
        // Without a context the events come in the order raised, as the window's dispatcher keeps
        // them; xunit's context posts them to the thread pool.
        var context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        helper.Start(NETWORKTYPE.WIFIDIRECT, (status, result) => events.Add(Tuple.Create(status, result)));
        // The thread's own context is put back once Start has run without one.
        SynchronizationContext.SetSynchronizationContext(context);
        var loopback = new LoopbackSocket();
        // Binds the helper's private Socket_ConnectionStatusEvent handler to the loopback socket's
        // event, so the socket's status changes reach the helper from the moment it starts.
        loopback.ConnectionStatusEvent += (ConnecteionStatusDelegate)Delegate.CreateDelegate(typeof(ConnecteionStatusDelegate), helper, typeof(ROGSocketHelper).GetMethod("Socket_ConnectionStatusEvent", BindingFlags.NonPublic | BindingFlags.Instance));
        // Stores the loopback socket in the helper's private g_Socket field before it starts
        // listening.
        typeof(ROGSocketHelper).GetField("g_Socket", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, loopback);
        loopback.Start();
        return PhoneConnects(phone, events);
    }

    static Tuple<ConnectStatus, object> PhoneConnects(TcpClient phone, BlockingCollection<Tuple<ConnectStatus, object>> events)
    {
        // The connect waits for ConnectionRequestedResult, so it is made only after the bridge has
        // raised that event; the listener is expected on port 5555.
        Next(events, ConnectStatus.ConnectionRequestedResult);
        phone.Connect(IPAddress.Loopback, 5555);
        // The confirmation request is the event whose result the callers check; any events before
        // it are dropped by Next.
        return Next(events, ConnectStatus.ComfirmConnectionRequested);
    }

    [Fact]
    public void PhoneConfirmedThenSavedIsReportedTrusted()
    {
        var events = new BlockingCollection<Tuple<ConnectStatus, object>>();
        var helper = new ROGSocketHelper();
        using (var phone = new TcpClient())
        {
            try
            {
                // For a model with no trust list, the confirmation request is expected to carry
                // true.
                Assert.Equal(true, PhoneAsksToConnect("BRIDGEPHONE1", helper, phone, events).Item2);
                Assert.Equal("127.0.0.1", helper.DeviceMacAddress);

                // Accepting with CONNECTED_STATUS makes the bridge hand the phone's connection on
                // as a StreamSocket in the ConnectedClient event.
                helper.SetConnectionRequest(ROGSocketHelper.CONNECTED_STATUS, false);
                var socket = (StreamSocket)Next(events, ConnectStatus.ConnectedClient).Item2;
                // The socket's remote port equals the phone's local port, which shows it is the
                // phone's own connection.
                Assert.Equal(((IPEndPoint)phone.Client.LocalEndPoint).Port.ToString(), socket.Information.RemotePort);
                // Accepting the phone does not make it trusted; only saving does, as the next step
                // checks.
                Assert.False(helper.IsTrustDevice);

                helper.SaveTheDeviceAsTrustDevice();
                Assert.True(helper.IsExistDevice);
                Assert.True(helper.IsTrustDevice);
            }
            finally
            {
                // Stop runs in finally, so the listener on port 5555 is let go even when an assert
                // fails.
                helper.Stop();
            }
        }
    }

    [Fact]
    public void RefusedPhoneIsDroppedAndTheBridgeTakesTheNextPhone()
    {
        var events = new BlockingCollection<Tuple<ConnectStatus, object>>();
        var helper = new ROGSocketHelper();
        using (var phone = new TcpClient())
        using (var nextPhone = new TcpClient())
        {
            try
            {
                PhoneAsksToConnect("BRIDGEPHONE2", helper, phone, events);
                // The listener stops at the phone it hands over; then the desktop UI refuses it, as
                // MainWindow hands the answer on.
                Next(events, ConnectStatus.StopAdvertisementPublisher);
                // 2 is the answer that refuses the phone, which is why a false result is expected
                // for it.
                helper.SetConnectionRequest(2, false);
                Assert.Equal(false, Next(events, ConnectStatus.ConnectionRequestedResult).Item2);
                // A read of 0 bytes means the bridge closed the refused phone's connection.
                Assert.Equal(0, phone.GetStream().Read(new byte[1], 0, 1));
                Assert.False(helper.IsTrustDevice);

                // The bridge listens again: the next phone is asked about and confirmed.
                Assert.Equal(true, PhoneConnects(nextPhone, events).Item2);
                // The second phone is accepted the same way, and its own local port identifies the
                // socket handed on.
                helper.SetConnectionRequest(ROGSocketHelper.CONNECTED_STATUS, false);
                var socket = (StreamSocket)Next(events, ConnectStatus.ConnectedClient).Item2;
                Assert.Equal(((IPEndPoint)nextPhone.Client.LocalEndPoint).Port.ToString(), socket.Information.RemotePort);
            }
            finally
            {
                helper.Stop();
            }
        }
    }

    // The engine's end is a StreamSocket, the phone's a plain TCP connection.
    static ValraRenNetworkHelper Connect(TcpListener phoneListener, out TcpClient phone, BlockingCollection<ConnectStatus> events)
    {
        // The engine's side is a Windows.Networking StreamSocket that connects to the phone side's
        // port, which the system picked because the listener was opened on port 0.
        var socket = new StreamSocket();
        var connected = new TaskCompletionSource<bool>();
        // Completed only marks that the connect finished; its status is not looked at.
        socket.ConnectAsync(new HostName("127.0.0.1"), ((IPEndPoint)phoneListener.LocalEndpoint).Port.ToString()).Completed = (info, status) => connected.SetResult(true);
        // Blocks until the StreamSocket's connect arrives and yields the phone's end.
        phone = phoneListener.AcceptTcpClient();
        // Waits up to 10 seconds before the engine is built on the socket; whether the wait timed
        // out is not checked.
        connected.Task.Wait(10000);
        var helper = new ValraRenNetworkHelper(new SyteZoByAsyncNamedPipe(), socket);
        // Only the status of each event is kept, not its result.
        helper.ConnectionStatusEvent += (status, result) => events.Add(status);
        return helper;
    }

    static ROGPackage ReadPackage(Stream stream, out byte[] payload)
    {
        // A package is a fixed header of PackageFieldSize bytes followed by Length payload bytes.
        // A Length of 0 gives an empty payload, because ReadExactly then reads nothing.
        byte[] header = ReadExactly(stream, (int)ROGPackage.PackageFieldSize);
        var package = new ROGPackage();
        Assert.True(package.Deserialize(ref header));
        payload = ReadExactly(stream, package.Length);
        return package;
    }

    static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        // Read may return fewer bytes than asked, so reading goes on from the new offset until
        // count bytes are in. A return of 0 means the connection closed early, and it fails the
        // assert instead of looping forever.
        for (int offset = 0, read; offset < count; offset += read)
            Assert.NotEqual(0, read = stream.Read(buffer, offset, count - offset));
        return buffer;
    }

    [Fact]
    public void CommandsReachThePhoneAsTheirPackageAndPayload()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        TcpClient phone;
        var helper = Connect(listener, out phone, new BlockingCollection<ConnectStatus>());
        try
        {
            byte[] payload;
            // An INTEGER command's payload starts with the value, which BitConverter.ToInt32 reads
            // back at offset 0.
            helper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.TURBOGEAR, DATATYPE.INTEGER, 0x01020302));
            ROGPackage package = ReadPackage(phone.GetStream(), out payload);
            Assert.Equal(ROG_GAMING_CENTER_COMMAND.TURBOGEAR, package.Command);
            Assert.Equal(DATATYPE.INTEGER, package.DataType);
            Assert.Equal(0x01020302, BitConverter.ToInt32(payload, 0));

            // Two integers make an 8-byte payload at 4 bytes each, so -50 starts at offset 4.
            helper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUOVERCLOCK, DATATYPE.INTEGERARRAY, new[] { 150, -50 }));
            package = ReadPackage(phone.GetStream(), out payload);
            Assert.Equal(ROG_GAMING_CENTER_COMMAND.GPUOVERCLOCK, package.Command);
            Assert.Equal(8, package.Length);
            Assert.Equal(-50, BitConverter.ToInt32(payload, 4));

            helper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GPUOVERCLOCKCHANGEEVENT, DATATYPE.STRING, "Change"));
            package = ReadPackage(phone.GetStream(), out payload);
            // A STRING payload is UTF-16, as Encoding.Unicode decodes it, so "Change" comes to 12
            // bytes.
            Assert.Equal("Change", System.Text.Encoding.Unicode.GetString(payload));

            // WITHOUTDATA with null sends only the header, so Length is 0.
            helper.SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.DISCONNECTED, DATATYPE.WITHOUTDATA, null));
            package = ReadPackage(phone.GetStream(), out payload);
            Assert.Equal(ROG_GAMING_CENTER_COMMAND.DISCONNECTED, package.Command);
            Assert.Equal(0, package.Length);
        }
        finally
        {
            helper.Stop();
            phone.Close();
            listener.Stop();
        }
    }

    // The service's monitor pipe, answering one CPU and then one GPU request. Under Mono a pipe
    // name is one socket that goes with its last instance, so the GPU instance stands from the
    // start: a request that connects while the CPU instance is let go is kept for it.
    static Task ServeMonitor(int cpuClock, int gpuClock)
    {
        // Both instances exist before the task runs, and the second is allowed by the limit of 2
        // instances per name.
        var pipes = new[] { new NamedPipeServerStream("ValraRenPipeAsync", PipeDirection.InOut, 2), new NamedPipeServerStream("ValraRenPipeAsync", PipeDirection.InOut, 2) };
        return Task.Run(() =>
        {
            // The first connection served gets cpuClock and the second gets gpuClock, so the
            // engine has to ask for the CPU first.
            int[] clocks = { cpuClock, gpuClock };
            for (int i = 0; i < pipes.Length; i++)
                using (var pipe = pipes[i])
                {
                    pipe.WaitForConnection();
                    // Each request is read as 5 bytes, and only its second byte is used, echoed in
                    // the reply.
                    byte[] request = new byte[5];
                    pipe.Read(request, 0, 5);
                    var reply = new MemoryStream();
                    // The reply opens with the fixed byte 0x0A and then the echoed byte, ahead of
                    // a one-core record with the given clock and a temperature of 61.
                    reply.WriteByte(0x0A);
                    reply.WriteByte(request[1]);
                    var unit = new MonitorCoreInformation(1);
                    unit.ProcessorFrequency[0].Current = clocks[i];
                    unit.Temp[0] = 61;
                    MonitorCoreInformation.WriteToStream(ref unit, reply);
                    // The reply is fixed at 1024 bytes, zero past the record, and written whole.
                    reply.SetLength(1024);
                    pipe.Write(reply.ToArray(), 0, 1024);
                }
        });
    }

    [Fact]
    public void PhoneRequestsAreAnsweredAndItsDisconnectReported()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        TcpClient phone;
        var events = new BlockingCollection<ConnectStatus>();
        var helper = Connect(listener, out phone, events);
        try
        {
            // The pipe server is up before the phone's request, so the engine's two pipe calls
            // find it.
            Task monitor = ServeMonitor(2600, 1400);
            byte[] request, payload;
            new ROGPackage { Command = ROG_GAMING_CENTER_COMMAND.MONITOR, ReplyCommand = ROG_GAMING_CENTER_COMMAND.UNKNOW, AckType = ACKTYPE.UNKNOW }.Serialize(out request);
            phone.GetStream().Write(request, 0, request.Length);

            // The engine answers with an ACK that names MONITOR as the command it replies to,
            // reports SUCCESS, and carries XML built from the two pipe replies.
            ROGPackage reply = ReadPackage(phone.GetStream(), out payload);
            Assert.True(monitor.Wait(10000));
            Assert.Equal(ROG_GAMING_CENTER_COMMAND.ACK, reply.Command);
            Assert.Equal(ROG_GAMING_CENTER_COMMAND.MONITOR, reply.ReplyCommand);
            Assert.Equal(ACKTYPE.SUCCESS, reply.AckType);
            Assert.Equal(DATATYPE.XMLDATA, reply.DataType);
            // The XML holds a CPU section from the first reply (2600 and 61) and a GPU section
            // from the second (1400).
            var information = new ELVAVELMachineInformation(payload);
            Assert.True(information.SelectSection("CPU", null, false));
            Assert.Equal("2600", information.Clock);
            Assert.Equal("61", information.Tempture);
            Assert.True(information.SelectSection("GPU", null, false));
            Assert.Equal("1400", information.Clock);

            // IsInitialization turns true only after the phone sends INITIALIZATION_FINISH and
            // gets a SUCCESS ack.
            Assert.False(helper.IsInitialization);
            new ROGPackage { Command = ROG_GAMING_CENTER_COMMAND.INITIALIZATION_FINISH }.Serialize(out request);
            phone.GetStream().Write(request, 0, request.Length);
            Assert.Equal(ACKTYPE.SUCCESS, ReadPackage(phone.GetStream(), out payload).AckType);
            Assert.True(helper.IsInitialization);

            // Closing the phone's end is expected to make DisconnectClient the next status and to
            // reset IsInitialization to false.
            phone.Close();
            ConnectStatus status;
            Assert.True(events.TryTake(out status, 10000));
            Assert.Equal(ConnectStatus.DisconnectClient, status);
            Assert.False(helper.IsInitialization);
        }
        finally
        {
            helper.Stop();
            listener.Stop();
        }
    }
}
