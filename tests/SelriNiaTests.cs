// 012 SelriNia: package framing, multicast discovery and connect, the loopback listener, the
// Bluetooth confirm step and the gaming-profile notify payload. Nothing leaves 127.0.0.0/8.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;
using SelriNia;
using TorvoTix;
using TorvoTix.ROGGamingProfileXmlHelper;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Foundation;
using Windows.Networking;
using Windows.Networking.Sockets;
using Xunit;

/// <summary>
/// Exercises SelriNia's ROGPackage framing and its socket helpers, each of which reports progress
/// through ConnectionStatusEvent. Events queues these reports, and Next waits for the status a test
/// expects and discards the others. The multicast and loopback tests start a server and a client in
/// the same process and follow their events through discovery, connect and stop. The Bluetooth test
/// connects a socket to the helper and accepts the request. The gaming-profile test writes profiles
/// and an icon file, then reads the XML payload, the icon bytes and the change reports that
/// GamingProfileNotifyClass builds from them.
/// </summary>
public class SelriNiaTests
{
    static BlockingCollection<Tuple<ConnectStatus, object>> Events(BaseSocket helper)
    {
        // The events can fire on other threads, so they go into a thread-safe blocking queue that
        // the test thread drains.
        var events = new BlockingCollection<Tuple<ConnectStatus, object>>();
        helper.ConnectionStatusEvent += (status, result) => events.Add(Tuple.Create(status, result));
        return events;
    }

    static object Next(BlockingCollection<Tuple<ConnectStatus, object>> events, ConnectStatus status)
    {
        Tuple<ConnectStatus, object> item;
        // The 10-second timeout applies to each take, and statuses other than the awaited one are
        // consumed and lost, so a later Next cannot see them.
        while (events.TryTake(out item, 10000))
            if (item.Item1 == status)
                return item.Item2;
        // The exception message names the status that never arrived.
        throw new TimeoutException(status.ToString());
    }

    [Fact]
    public void PackageSerializedAndParsedBack()
    {
        // A length of 70000 is beyond 16 bits, so the round trip also checks that the length field
        // holds more than two bytes.
        var package = new ROGPackage { Command = ROG_GAMING_CENTER_COMMAND.ACK, ReplyCommand = ROG_GAMING_CENTER_COMMAND.GAMINGPROFILE, AckType = ACKTYPE.SUCCESS, DataType = DATATYPE.XMLWITHRAWDATA, Length = 70000 };
        byte[] bytes;
        package.Serialize(out bytes);
        // The header is expected to serialize to exactly 60 bytes whatever the field values.
        Assert.Equal(60, bytes.Length);

        var back = new ROGPackage();
        Assert.True(back.Deserialize(ref bytes));
        Assert.Equal(ROG_GAMING_CENTER_COMMAND.ACK, back.Command);
        Assert.Equal(ROG_GAMING_CENTER_COMMAND.GAMINGPROFILE, back.ReplyCommand);
        Assert.Equal(ACKTYPE.SUCCESS, back.AckType);
        Assert.Equal(DATATYPE.XMLWITHRAWDATA, back.DataType);
        Assert.Equal(70000, back.Length);
    }

    [Fact]
    public void PackageWithAWrongMarkerOrCutShortIsRefused()
    {
        byte[] bytes;
        new ROGPackage { Command = ROG_GAMING_CENTER_COMMAND.MONITOR }.Serialize(out bytes);
        // One byte short of the 60-byte header.
        byte[] cut = bytes.Take(59).ToArray();
        Assert.False(new ROGPackage().Deserialize(ref cut));
        // Flipping the lowest bit of byte 2 must also make Deserialize refuse the header.
        bytes[2] ^= 1;
        Assert.False(new ROGPackage().Deserialize(ref bytes));
    }

    // Start() pairs each adapter with its host name by NetworkInterface.Id, a GUID only on Windows;
    // here the loopback pair is handed to the socket set-up the way Start hands its pairs.
    static void StartOnLoopback(MulticastSocketHelper helper)
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // The nested type, its fields and the method below are reached by their private names, so
        // renaming any of them breaks this test only at run time.
        Type pairType = typeof(MulticastSocketHelper).GetNestedType("HostNameWithInterface", BindingFlags.NonPublic);
        object pair = Activator.CreateInstance(pairType, true);
        // First throws InvalidOperationException when no host name displays as 127.0.0.1.
        pairType.GetField("hostname").SetValue(pair, Windows.Networking.Connectivity.NetworkInformation.GetHostNames().First(h => h.DisplayName == "127.0.0.1"));
        pairType.GetField("neworkinterface").SetValue(pair, System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
            .First(n => n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback));
        // The list must have the nested type's exact generic type, or SetValue on the field
        // throws.
        var pairs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pairType));
        pairs.Add(pair);
        typeof(MulticastSocketHelper).GetField("g_NetworkAdapterHostNameList", flags).SetValue(helper, pairs);
        // Runs the socket set-up that Start would run once it had built its pairs.
        typeof(MulticastSocketHelper).GetMethod("InitialMulticastSocket", flags).Invoke(helper, null);
    }

    [Fact]
    public void ServerAnnouncementFoundAndConnectedToByAClient()
    {
        MulticastSocketHelper.MulticastAddress = "239.255.82.79";
        // Random.Next excludes its upper bound, so the port is 40000 to 49999, chosen fresh each
        // run to keep it apart from other runs.
        MulticastSocketHelper.MulticastPort = new Random().Next(40000, 50000).ToString();
        // Static, so the finally block resets it to null for later tests.
        DatagramSocket.MulticastInterface = IPAddress.Loopback;
        var found = new BlockingCollection<List<DeviceInformation>>();
        var client = new MulticastSocketHelper { IsClient = true, MulticastMessageCallback = (type, list) => found.Add((List<DeviceInformation>)list) };
        var clientEvents = Events(client);
        var server = new MulticastSocketHelper();
        try
        {
            StartOnLoopback(client);
            StartOnLoopback(server);
            Assert.True(client.IsInitialization && server.IsInitialization);

            List<DeviceInformation> devices;
            // Waits up to 10 seconds for the client to report the server's announcement.
            Assert.True(found.TryTake(out devices, 10000));
            DeviceInformation device = devices.Single();
            Assert.Equal(Environment.UserName, device.devicename);
            ListenerData listener = device.listenerdatalist.Single();
            Assert.Equal("127.0.0.1", listener.address);
            // The listener port is expected between 30000 and 30009 inclusive.
            Assert.InRange(listener.port, 30000, 30009);

            // The server's side of the accept starts with SendARP (iphlpapi), which only Windows has.
            client.StartConnect(listener.address, listener.port.ToString());
            var socket = (StreamSocket)Next(clientEvents, ConnectStatus.ConnectedClient);
            Assert.Equal(listener.port.ToString(), socket.Information.RemotePort);

            // Stopping the host closes its listeners, so the port takes no more connections.
            server.Stop();
            // A refused TCP connect throws SocketException, which shows the listener is closed.
            Assert.Throws<System.Net.Sockets.SocketException>(() => new System.Net.Sockets.TcpClient().Connect(listener.address, listener.port));
        }
        finally
        {
            client.Stop();
            // The server is stopped a second time here when the try block succeeds, so Stop has to
            // tolerate a repeat call.
            server.Stop();
            DatagramSocket.MulticastInterface = null;
        }
    }

    [Fact]
    public void LoopbackListenerHandsOverTheFirstConnection()
    {
        // Start() looks for a loopback adapter that reports Up, which Mono's does not.
        var loopback = new List<string> { "127.0.0.1" };
        var server = new InfrastructureSocket();
        var serverEvents = Events(server);
        // The listener reports ConnectionRequestedResult with the endpoint pair it listens on.
        server.StartListener(loopback);
        Assert.Equal("127.0.0.1", ((EndpointPair)Next(serverEvents, ConnectStatus.ConnectionRequestedResult)).LocalHostName.DisplayName);

        var client = new InfrastructureSocket();
        var clientEvents = Events(client);
        client.StartConnect(loopback);
        // Both sides report ConnectedClient.
        Assert.NotNull(Next(serverEvents, ConnectStatus.ConnectedClient));
        Assert.NotNull(Next(clientEvents, ConnectStatus.ConnectedClient));
        // The server then reports StopAdvertisementPublisher, so it takes no further connection.
        Next(serverEvents, ConnectStatus.StopAdvertisementPublisher);
    }

    [Fact]
    public async Task BluetoothConnectionConfirmedThenHandedOver()
    {
        var helper = new BluetoothSocketHelper();
        var events = Events(helper);
        helper.Start();
        // The first status change carries the string "StartAdvertising".
        Assert.Equal("StartAdvertising", Next(events, ConnectStatus.AdvertisementPublisherStatusChange));

        var phone = new StreamSocket();
        var connect = new TaskCompletionSource<AsyncStatus>();
        // The Completed handler turns the asynchronous connect into a task the test can await.
        phone.ConnectAsync(new HostName("127.0.0.1"), RfcommServiceId.FromUuid(Guid.Parse("FBF8EC78-2204-4BF8-B894-EE7DB901DA39")).AsString()).Completed =
            (info, status) => connect.SetResult(status);
        Assert.Equal(AsyncStatus.Completed, await connect.Task);
        // The helper asks for confirmation with the payload true and records where the request
        // came from.
        Assert.Equal(true, Next(events, ConnectStatus.ComfirmConnectionRequested));
        Assert.Equal("127.0.0.1", helper.RemoteDeviceName);

        // After 1 is passed in, the helper is expected to report ConnectedClient with the accepted
        // socket.
        helper.SetConnectionRequest(1);
        var socket = (StreamSocket)Next(events, ConnectStatus.ConnectedClient);
        Assert.Equal("127.0.0.1", socket.Information.RemoteAddress.DisplayName);
        helper.Stop();
        socket.Dispose();
        phone.Dispose();
    }

    // WPF is not in Mono: PresentationFramework resolves to a stand-in whose LoadComponent throws, as
    // it does with no language dictionary, so the class keeps its "Profile {0}" format.
    static readonly Lazy<Assembly> NoWpf = new Lazy<Assembly>(() =>
    {
        // The dynamic assembly takes the name PresentationFramework, so the resolve handler can
        // stand it in for the missing one.
        var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
        var module = assembly.DefineDynamicModule("PresentationFramework");
        var application = module.DefineType("System.Windows.Application", TypeAttributes.Public);
        // Both generated members throw NotSupportedException, so any resource lookup through them
        // fails.
        application.DefineMethod("LoadComponent", MethodAttributes.Public | MethodAttributes.Static, typeof(object), new[] { typeof(Uri) })
            .GetILGenerator().ThrowException(typeof(NotSupportedException));
        application.CreateType();
        var dictionary = module.DefineType("System.Windows.ResourceDictionary", TypeAttributes.Public);
        dictionary.DefineMethod("get_Item", MethodAttributes.Public, typeof(object), new[] { typeof(object) })
            .GetILGenerator().ThrowException(typeof(NotSupportedException));
        dictionary.CreateType();
        // Lazy builds the assembly once, however many resolutions ask for it.
        return assembly;
    });

    static string Md5(byte[] data)
    {
        // BitConverter gives uppercase hex pairs joined by dashes, the form that is compared with
        // status[2, 1].
        using (var md5 = MD5.Create())
            return BitConverter.ToString(md5.ComputeHash(data));
    }

    static Dictionary<string, XmlElement> Profiles(byte[] payload)
    {
        var doc = new XmlDocument();
        doc.Load(new MemoryStream(payload));
        // ToDictionary throws on two children with the same name, and Cast throws if a child is
        // not an element.
        return doc.DocumentElement.ChildNodes.Cast<XmlElement>().ToDictionary(e => e.Name);
    }

    static byte[] Icon(GamingProfileNotifyClass notify, int index)
    {
        Assert.True(notify.HaveProfileIconResource(index));
        var buffer = new byte[4096];
        // The call returns the number of bytes it wrote, so Take trims the 4096-byte buffer to the
        // icon.
        return buffer.Take(notify.GetProfileIconResource(index, buffer, 0, buffer.Length)).ToArray();
    }

    [Fact]
    public void GamingProfilePayloadAndItsChanges()
    {
        // The handler returns null for any other name, so those resolutions fail as they would
        // without it.
        AppDomain.CurrentDomain.AssemblyResolve += (s, a) => a.Name.StartsWith("PresentationFramework,") ? NoWpf.Value : null;
        // The resource assembly is read from beside the process's exe (here the test host).
        string exeDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ROG_UIResource_HD.dll");
        string beside = Path.Combine(exeDir, "ROG_UIResource_HD.dll");
        // Copied only when missing or different, so a file already in place with the same bytes is
        // left as it is.
        if (!File.Exists(beside) || !File.ReadAllBytes(beside).SequenceEqual(File.ReadAllBytes(built)))
            File.Copy(built, beside, true);

        string savedBase = XmlHelper.DEFAULT_XML_BASE_PATH;
        // A fresh base path per run, removed in the finally block.
        XmlHelper.DEFAULT_XML_BASE_PATH = Path.Combine(Path.GetTempPath(), "SelriNiaTests_" + Guid.NewGuid().ToString("N"));
        string iconDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BRIVERIA", "ValraRen", "GameProfile");
        Directory.CreateDirectory(iconDir);
        // Bytes 1 to 100 give a 100-byte icon with known content whose changes can be detected.
        byte[] custom = Enumerable.Range(1, 100).Select(i => (byte)i).ToArray();
        // The file is named after profile 2, the profile that gets icon index 4 below.
        File.WriteAllBytes(Path.Combine(iconDir, "2.png"), custom);
        try
        {
            var profiles = new ROGGamingProfile("GamingProfile.xml");
            // Each SelectProfileIndex switches which profile the following setters change, and
            // FlushXml writes them all.
            profiles.SelectProfileIndex = 1;
            profiles.ProfileName = "Race";
            profiles.LaunchApplicationIconIndex = 0;
            profiles.SelectProfileIndex = 2;
            profiles.ProfileName = "Work";
            profiles.LaunchApplicationIconIndex = 4;
            profiles.FlushXml();

            var notify = new GamingProfileNotifyClass();
            // Four rows of two strings, filled by the call; row 2's second column receives the MD5
            // of profile 2's icon.
            var status = new string[4, 2];
            var sent = Profiles(notify.GetGamingProfileInfo(ref status));
            // Profile 3 was never named, so it keeps the "Profile 3" format.
            Assert.Equal(new[] { "Race", "Work", "Profile 3" }, new[] { "Profile1", "Profile2", "Profile3" }.Select(p => sent[p].GetAttribute("Name")));
            Assert.Equal("2", sent["Profile2"].GetAttribute("Index"));
            byte[] blank = Icon(notify, 1);
            // The default icon begins with the PNG signature, and its Size attribute is its byte
            // count.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, blank.Take(4));
            Assert.Equal(blank.Length.ToString(), sent["Profile1"].GetAttribute("Size"));
            Assert.Equal("100", sent["Profile2"].GetAttribute("Size"));
            Assert.Equal(Md5(custom), status[2, 1]);
            Assert.Equal(custom, Icon(notify, 2));
            // Profile 3 shares the default icon of profile 1.
            Assert.Equal(blank, Icon(notify, 3));

            // The first check sends the default icons once more; from then on they are known by index.
            notify.GetChangeGamingProfile(status);
            Assert.Null(notify.GetChangeGamingProfile(status));

            profiles.SelectProfileIndex = 1;
            profiles.ProfileName = "Sprint";
            profiles.FlushXml();
            // Zeroing one byte keeps the length at 100 but changes the MD5, so the change can only
            // be seen by content.
            custom[0] = 0;
            File.WriteAllBytes(Path.Combine(iconDir, "2.png"), custom);
            var changed = Profiles(notify.GetChangeGamingProfile(status));
            // Only the renamed profile and the profile whose icon changed are reported.
            Assert.Equal(new[] { "Profile1", "Profile2" }, changed.Keys);
            Assert.Equal("Sprint", changed["Profile1"].GetAttribute("Name"));
            // Profile 1's icon did not change, so its entry has no Size attribute.
            Assert.False(changed["Profile1"].HasAttribute("Size"));
            Assert.Equal("100", changed["Profile2"].GetAttribute("Size"));
            Assert.Equal(custom, Icon(notify, 2));
            notify.UnInitiaClass();
        }
        finally
        {
            File.Delete(Path.Combine(iconDir, "2.png"));
            // Deleting recursively also removes the GamingProfile.xml that FlushXml wrote.
            Directory.Delete(XmlHelper.DEFAULT_XML_BASE_PATH, true);
            XmlHelper.DEFAULT_XML_BASE_PATH = savedBase;
        }
    }
}
