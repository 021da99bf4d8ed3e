/*
 * Defines shared types for network connection handling: connection status codes, acknowledgement
 * and payload type tags, command codes, transport kinds, two callback delegate signatures, and
 * structs that pair a Windows.Foundation.AsyncStatus with a boolean or byte-count result. None of
 * these types contain logic.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Threading;
using PriveTo;
using TelvoTro;
using TorvoTix;
using BriveriaWin32API;
namespace SelriNia {
/// <summary>
/// Has only an empty constructor and no other members.
/// </summary>
internal class ELVAVELGaminCenterNetworkLibrary {
public ELVAVELGaminCenterNetworkLibrary() {
}
}
public enum ConnectStatus : int {
AdvertisementPublisherStatusChange = 0,
ConnectionRequestedResult = 1,
ConnectedStatusChange = 2,
ListenerClientConnecting = 3,
ConnectedClient = 4,
DisconnectClient = 5,
ComfirmConnectionRequested = 6,
StopAdvertisementPublisher = 7,
_UNABLEINITIALIZATION = 8,
}
/// <summary>
/// Numbering starts at 1, so default(ACKTYPE), which is 0, has no name.
/// </summary>
public enum ACKTYPE : byte {
SUCCESS = 1,
FAILURE = 2,
UNKNOW = 3,
}
/// <summary>
/// Backed by byte, so each tag fits in a single byte.
/// </summary>
public enum DATATYPE : byte {
WITHOUTDATA = 0,
INTEGER = 1,
STRING = 2,
XMLDATA = 3,
INTEGERARRAY = 4,
XMLWITHRAWDATA = 5,
}
public delegate void MulticastMessageNotifyEvent(int EventType, Object connectresult);
public struct TaskBoolResult {
public Windows.Foundation.AsyncStatus asyncStatus;
public Boolean bResult;
}
public struct TaskUIntResult {
public Windows.Foundation.AsyncStatus asyncStatus;
public uint numberofbytes;
}
public delegate void ConnecteionStatusDelegate(ConnectStatus connectstatus, Object connectresult);
/// <summary>
/// Backed by sbyte, so values must stay within -128 to 127, and UNKNOW sits at the minimum.
/// Non-negative codes run 0 to 18, and negative codes fall in -1 to -9 and -124 to -128.
/// </summary>
public enum ROG_GAMING_CENTER_COMMAND : sbyte {
SYSTEMFANCONTROL = 0,
DOCKINGFANCONTROL = 1,
SPLENDID = 2,
AUDIOWIZARD = 3,
ROGMACROKEY = 4,
ROGGAMEFIRST = 5,
GPUPERFLIMIT = 6,
ESSAMPLIFIER = 7,
LIGHTBAR = 8,
HOTZONE = 9,
DISABLEWINKEY = 10,
DISABLEROGKEY = 11,
DISABLETOUCHPAD = 12,
CHANGEGAMINGPROFILESELECTED = 13,
ROGAURA = 14,
ROGGAMEFIRSTIV = 15,
COOLINGOVERBOOST = 16,
ECOMODE = 17,
FANOVERBOOST = 18,
DEVICEINFO = -1,
MONITOR = -2,
TURBOGEAR = -3,
GPUOVERCLOCK = -4,
FREEMEMORY = -5,
DISCONNECTED = -6,
GAMINGPROFILE = -7,
APPLYGAMINGCENTER = -8,
GPUOVERCLOCKCHANGEEVENT = -9,
UNKNOW = -128,
ERROR = -127,
ACK = -126,
INITIALIZATION_FINISH = -125,
UTILITY_NOTIFY_EVENT = -124,
}
public enum NETWORKTYPE : int {
WIFIDIRECT = 0,
BLUETOOTH = 1,
LAN = 2,
HOTSPOT = 3,
}
}
