// Stand-in for the WinRT radio and Bluetooth device APIs (Windows.Devices.Radios,
// Windows.Devices.Bluetooth(.Rfcomm)): a device, not rebuilt. One Bluetooth radio whose state is
// set on request; an RFCOMM service is a loopback listener that a StreamSocket reaches by the
// service id while the provider advertises it; a device is named after the peer's host name.
using System;
using System.Collections.Generic;
using System.Net;
using Windows.Foundation;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace Windows.Devices.Radios
{
    public enum RadioKind { Other = 0, WiFi = 1, MobileBroadband = 2, Bluetooth = 3, FM = 4 }

    public enum RadioState { Unknown = 0, On = 1, Off = 2, Disabled = 3 }

    public enum RadioAccessStatus { Unspecified = 0, Allowed = 1, DeniedByUser = 2, DeniedBySystem = 3 }

    public sealed class Radio
    {
        /// <summary>
        /// One fixed Bluetooth radio, starting Off, is shared by all callers; WinRT lists the
        /// machine's actual radios.
        /// </summary>
        private static readonly IReadOnlyList<Radio> radios = new[] { new Radio { Kind = RadioKind.Bluetooth, State = RadioState.Off } };

        public RadioKind Kind { get; private set; }

        public RadioState State { get; private set; }

        public static IAsyncOperation<IReadOnlyList<Radio>> GetRadiosAsync() { return AsyncTask.Done(() => radios); }

        public IAsyncOperation<RadioAccessStatus> SetStateAsync(RadioState value)
        {
            return AsyncTask.Done(() => { State = value; return RadioAccessStatus.Allowed; });
        }
    }
}

namespace Windows.Devices.Bluetooth
{
    public sealed class BluetoothDevice : IDisposable
    {
        public string Name { get; private set; }
        public string DeviceId { get; private set; }
        public HostName HostName { get; private set; }
        public ulong BluetoothAddress { get; private set; }

        /// <summary>The address is taken from the host's IPv4 bytes.</summary>
        public static IAsyncOperation<BluetoothDevice> FromHostNameAsync(HostName hostName)
        {
            return AsyncTask.Run(() =>
            {
                byte[] address = new byte[6];
                IPAddress.Parse(hostName.DisplayName).GetAddressBytes().CopyTo(address, 2);
                ulong value = 0;
                foreach (byte part in address) value = (value << 8) | part;
                return new BluetoothDevice
                {
                    Name = hostName.DisplayName,
                    HostName = hostName,
                    BluetoothAddress = value,
                    DeviceId = "Bluetooth#Bluetooth-" + BitConverter.ToString(address).Replace('-', ':').ToLower()
                };
            });
        }

        public void Dispose() { }
    }
}

namespace Windows.Devices.Bluetooth.Rfcomm
{
    public sealed class RfcommServiceId
    {
        private Guid uuid;

        public static RfcommServiceId FromUuid(Guid uuid) { return new RfcommServiceId { uuid = uuid }; }

        public string AsString() { return uuid.ToString("B"); }
    }

    public sealed class RfcommServiceProvider
    {
        private static readonly Dictionary<string, StreamSocketListener> advertised = new Dictionary<string, StreamSocketListener>();

        public RfcommServiceId ServiceId { get; private set; }

        public IDictionary<uint, IBuffer> SdpRawAttributes { get; private set; }

        public static IAsyncOperation<RfcommServiceProvider> CreateAsync(RfcommServiceId serviceId)
        {
            return AsyncTask.Done(() => new RfcommServiceProvider { ServiceId = serviceId, SdpRawAttributes = new Dictionary<uint, IBuffer>() });
        }

        public void StartAdvertising(StreamSocketListener listener, bool radioDiscoverable)
        {
            // radioDiscoverable and SdpRawAttributes are ignored and nothing is published over
            // Bluetooth; the listener is only recorded for ConnectAsync in this process.
            lock (advertised) advertised[ServiceId.AsString()] = listener;
        }

        public void StopAdvertising()
        {
            lock (advertised) advertised.Remove(ServiceId.AsString());
        }

        /// <summary>Where an advertised service takes connections; null when it is not advertised.</summary>
        internal static IPEndPoint Find(string serviceId)
        {
            StreamSocketListener listener;
            lock (advertised) return advertised.TryGetValue(serviceId, out listener) ? listener.LocalEndPoint : null;
        }
    }
}
