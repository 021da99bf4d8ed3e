/*
 * Sets up one local stream connection on the IPv4 address of the first loopback interface that is
 * up, either by listening on port 5555 or by connecting to it, and reports each outcome through
 * NotifiyEvent. Start gathers the addresses and then branches on g_IsServerSocekt. When listening,
 * a successful bind reports ConnectionRequestedResult. The first accepted socket is reported as
 * ConnectedClient, and the listener is then stopped, so only that one client is taken. A failed
 * bind, a failed connect or having no address is reported as ConnectedClient with a null socket.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Windows.Foundation;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace SelriNia
{
    public class InfrastructureSocket:BaseSocket
    {
        /// <summary>
        /// Holds the active listener and is cleared when it stops or fails to bind, so StopListener
        /// does nothing while it is null.
        /// </summary>
        StreamSocketListener g_listener = null;
        /// <summary>
        /// Starts as true and selects listening over connecting in both Start and Stop.
        /// </summary>
        bool g_IsServerSocekt = true;

        public InfrastructureSocket()
        {
        }

        public override void Start()
        {
            List<String> nicList = null;
            // Only loopback interfaces are gathered. nicList comes back null when none is up with
            // an IPv4 address, and either branch then reports a null client.
            EnumeNetworkInterfaceIPAddress(out nicList, NetworkInterfaceType.Loopback);
            if ( g_IsServerSocekt )
            {
                StartListener(nicList);
            }
            else
            {
                StartConnect(nicList);
            }
        }
        public override void Stop()
        {
            if ( g_IsServerSocekt )
            {
                StopListener();
            }
        }

        public override void SetConnectionRequest(int RequestResult)
        {
        }

        void EnumeNetworkInterfaceIPAddress(out List<String> NetworkInterfaceList, NetworkInterfaceType RequiredInterfaceType)
        {
            NetworkInterfaceList = new List<String>();
            //[IPv4]From NetworkInterface array to get all sorts of network interfaces.
            foreach ( NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces() )
            {
                if ( ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType != RequiredInterfaceType )
                {
                    continue;
                }
                //[IPv4]Take the first IPv4 unicast address of the current network interface
                foreach ( UnicastIPAddressInformation ua in ni.GetIPProperties().UnicastAddresses )
                {
                    if ( ua.Address.AddressFamily == AddressFamily.InterNetwork )
                    {
                        NetworkInterfaceList.Add(ua.Address.ToString());
                        break;
                    }
                }
            }
            if ( NetworkInterfaceList.Count == 0 )
            {
                NetworkInterfaceList = null;
            }
        }

        public void StartListener(List<String> nicList)
        {
            if ( nicList != null && nicList.Count > 0 )
            {
                // The local copy lets the completion handler dispose this exact listener even if
                // g_listener has since been replaced or cleared.
                var listener = g_listener = new StreamSocketListener();
                g_listener.ConnectionReceived += listener_ConnectionReceived;
                var localHostInfo = new HostName(nicList[0]);

                g_listener.BindEndpointAsync(localHostInfo, "5555").Completed = new
                AsyncActionCompletedHandler((asyncInfo, asyncStatus) =>
                {
                    if ( AsyncStatus.Completed == asyncStatus )
                    {
                        try
                        {
                            EndpointPair pairPoint;
                            // Both endpoints are the local host with a blank service name, and
                            // this pair is passed along with the bind-success notification.
                            pairPoint = new EndpointPair(localHostInfo, " ", localHostInfo, " ");
                            NotifiyEvent(ConnectStatus.ConnectionRequestedResult, pairPoint);
                        }
                        catch ( Exception )
                        {

                        }
                    }
                    else
                    {
                        listener.Dispose();
                        // The field is cleared only if it still refers to this listener, so a
                        // listener started in the meantime is kept.
                        if ( g_listener == listener )
                        {
                            g_listener = null;
                        }
                        NotifiyEvent(ConnectStatus.ConnectedClient, null);
                    }
                });
            }
            else
            {
                NotifiyEvent(ConnectStatus.ConnectedClient, null);
            }
        }

        void listener_ConnectionReceived(StreamSocketListener sender, StreamSocketListenerConnectionReceivedEventArgs args)
        {
            // The accepted socket is handed on first, and the listener is then stopped so that no
            // further connections are accepted.
            NotifiyEvent(ConnectStatus.ConnectedClient, args.Socket);
            StopListener();
        }

        void StopListener()
        {
            //End the connection and leave
            if ( g_listener != null )
            {
                // The field is cleared as soon as the cancel starts, so the handler works on the
                // captured reference. Disposal happens whatever the cancel's outcome, but the stop
                // notification follows only a completed cancel.
                var listener = g_listener;
                listener.CancelIOAsync().Completed = new
                   AsyncActionCompletedHandler((asyncInfo, asyncStatus) =>
                   {
                       listener.Dispose();
                       if ( AsyncStatus.Completed == asyncStatus )
                       {
                           NotifiyEvent(ConnectStatus.StopAdvertisementPublisher, null);
                       }
                   });
            }
            g_listener = null;
        }

        public void StartConnect(List<String> nicList)
        {
            if ( nicList != null && nicList.Count > 0 )
            {
                var connectSocket = new StreamSocket();
                try
                {
                    // Connects to the first gathered address on the same port that the listener
                    // binds.
                    var localHostInfo = new HostName(nicList[0]);
                    connectSocket.ConnectAsync(localHostInfo, "5555").Completed = new
                    AsyncActionCompletedHandler((asyncInfo, asyncStatus) =>
                    {
                        if ( asyncStatus == AsyncStatus.Completed )
                        {
                            NotifiyEvent(ConnectStatus.ConnectedClient, connectSocket);
                        }
                        else
                        {
                            NotifiyEvent(ConnectStatus.ConnectedClient, null);
                        }
                    });
                }
                catch ( Exception )
                {
                    // A synchronous failure, such as from HostName or from starting ConnectAsync,
                    // disposes the socket and reports a null client.
                    connectSocket.Dispose();
                    connectSocket = null;
                    NotifiyEvent(ConnectStatus.ConnectedClient, null);
                }
            }
            else
            {
                NotifiyEvent(ConnectStatus.ConnectedClient, null);
            }
        }
    }
}
