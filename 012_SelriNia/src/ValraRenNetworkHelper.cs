/*
 * Runs one session with a connected phone over a StreamSocket. The constructor starts a background
 * thread that reads each package, first the header and then exactly Length payload bytes, and
 * answers it through AnswerRequest; the PC's own notifications go out through SendRequestCommand.
 * Every send goes through SendPackage, which serializes writers with a lock and blocks until the
 * bytes are stored. A failed send, a closed or unreadable stream, or a DISCONNECTED package leads
 * to Disconnect, which raises DisconnectClient; Stop marks the session stopped first, so no event
 * follows. The display mode state is static and shared by every instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using PriveTo.MonitorInformation;
using TelvoTro;
using TelvoTro.ELVAVELSystemInformation;
using TelvoTro.ROGRegistry;
using TorvoTix.ELVAVELMachineInformationXMLHelper;

namespace SelriNia
{
    /// <summary>
    /// Talks to the connected phone: every message is a ROGPackage header followed by Length bytes
    /// of payload. The phone's requests are answered with a package whose Command is ACK and whose
    /// ReplyCommand is the request; the PC's own commands carry UNKNOW there.
    /// </summary>
    public class ValraRenNetworkHelper
    {
        /// <summary>
        /// Each instance copies this value when it is created, so setting it later changes only new
        /// sessions; SetSyncFuncMessge changes a single session. While it stays 0,
        /// AsyncROGGaminCenterStatus posts nothing, so the phone's feature changes don't reach the
        /// desktop.
        /// </summary>
        public static UInt32 MSG_SYNC_FUNC_MESSAGE = 0;
        public static UInt32 MSG_ASUS_ROG_WINDOW_CONTROL = 0;
        /// <summary>
        /// Static, so whichever session last got SplendidChangeEvent decides what the DEVICEINFO
        /// answer of every session reports.
        /// </summary>
        public static Boolean g_IsSplendidSupportMode = false;
        public static Int32 g_SplendidStatus = 0;

        public event ConnecteionStatusDelegate ConnectionStatusEvent;

        private StreamSocket g_Socket;
        private DataReader g_Reader;
        private DataWriter g_Writer;
        private SyteZoByAsyncNamedPipe g_MonitorPipe;
        private GamingProfileNotifyClass g_ProfileNotify = null;
        /// <summary>
        /// Four rows by two columns. The same array goes to GetGamingProfileInfo by ref and to
        /// GetChangeGamingProfile, so whatever one call leaves in it is what the next call sees.
        /// </summary>
        private String[,] g_ProfileStatus = new String[3 + 1, 2];
        private UInt32 g_SyncFuncMessage = MSG_SYNC_FUNC_MESSAGE;
        /// <summary>
        /// Set by Stop or by Disconnect; it ends the receive loop and makes any later Disconnect
        /// return at once.
        /// </summary>
        private Boolean g_IsStop = false;

        /// <summary>
        /// The reader and writer wrap the socket's streams for the whole session. The receive
        /// thread starts before the constructor returns and is a background thread, so it doesn't
        /// keep the process alive.
        /// </summary>
        public ValraRenNetworkHelper(SyteZoByAsyncNamedPipe monitorpipe, StreamSocket socket)
        {
            g_MonitorPipe = monitorpipe;
            g_Socket = socket;
            g_Reader = new DataReader(socket.InputStream);
            g_Writer = new DataWriter(socket.OutputStream);
            Thread _receive = new Thread(ReceiveRequest);
            _receive.IsBackground = true;
            _receive.Start();
        }

        /// <summary>
        /// True once the phone reports it has finished its first requests.
        /// </summary>
        public Boolean IsInitialization { get; private set; }

        /// <summary>
        /// The registered message that carries the phone's feature changes to the desktop UI.
        /// </summary>
        public UInt32 SetSyncFuncMessge
        {
            set { g_SyncFuncMessage = value; }
        }

        /// <summary>
        /// Closes the socket without reporting a disconnect.
        /// </summary>
        public void Stop()
        {
            // Because g_IsStop is set before the socket is disposed, the receive thread's failing
            // read ends in a Disconnect that returns without raising DisconnectClient.
            g_IsStop = true;
            IsInitialization = false;
            g_Socket.Dispose();
            if (g_ProfileNotify != null)
                g_ProfileNotify.UnInitiaClass();
        }

        /// <summary>
        /// Made on the first profile request or change, since it loads the UI resources.
        /// </summary>
        private GamingProfileNotifyClass ProfileNotify
        {
            get
            {
                if (g_ProfileNotify == null)
                    g_ProfileNotify = new GamingProfileNotifyClass();
                return g_ProfileNotify;
            }
        }

        public void SendRequestCommand(ROGNetworkCommand command)
        {
            SendPackage(command.Command, ROG_GAMING_CENTER_COMMAND.UNKNOW, ACKTYPE.UNKNOW, command.DataType, command.Param);
        }

        /// <summary>
        /// Forwards a change made on the PC: a feature's new value, or the changed gaming profiles.
        /// </summary>
        public void SyncROGFunc(ROGSYNCFUNC syncfunc, IntPtr lParam)
        {
            // GAMINGPROFILEUPDATED sends only when ProfileNotify gives XML. Feature values become
            // commands through an sbyte cast, so ROGSYNCFUNC and ROG_GAMING_CENTER_COMMAND must
            // keep equal numbers from SYSTEMFANCONTROL to FANOVERBOOST; any other function is
            // dropped.
            if (syncfunc == ROGSYNCFUNC.GAMINGPROFILEUPDATED)
            {
                Byte[] _payload = GetProfilePayload(ProfileNotify.GetChangeGamingProfile(g_ProfileStatus));
                if (_payload != null)
                    SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.GAMINGPROFILE, DATATYPE.XMLWITHRAWDATA, _payload));
            }
            else if (syncfunc == ROGSYNCFUNC.APPLYGAMINGCENTER)
                SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.APPLYGAMINGCENTER, DATATYPE.INTEGER, lParam.ToInt32()));
            else if (syncfunc >= ROGSYNCFUNC.SYSTEMFANCONTROL && syncfunc <= ROGSYNCFUNC.FANOVERBOOST)
                SendRequestCommand(new ROGNetworkCommand((ROG_GAMING_CENTER_COMMAND)(sbyte)syncfunc, DATATYPE.INTEGER, lParam.ToInt32()));
        }

        public void SplendidChangeEvent(UInt64 AppEvent, ESplendidMode SplendidMode, Boolean IsSupportMode)
        {
            // The support flag is always stored, but the mode only while it is supported. After
            // support ends, DEVICEINFO therefore reports the last supported mode with IsEnabled
            // False, while the phone still gets the new mode.
            g_IsSplendidSupportMode = IsSupportMode;
            if (IsSupportMode)
                g_SplendidStatus = (Int32)SplendidMode;
            SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.SPLENDID, DATATYPE.INTEGER, (Int32)SplendidMode));
        }

        public void MacroKeyProfileChangeEvent(UInt32 ProfileID)
        {
            SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.ROGMACROKEY, DATATYPE.INTEGER, (Int32)ProfileID));
        }

        public void ROGAuraProfileChangeEvent(UInt32 ProfileID)
        {
            SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.ROGAURA, DATATYPE.INTEGER, (Int32)ProfileID));
        }

        /// <summary>
        /// Sends the same ROGAURA command as ROGAuraProfileChangeEvent, so the phone receives a
        /// core profile change like any other ROGAURA profile ID.
        /// </summary>
        public void ROGAuraCoreProfileChangeEvent(UInt32 ProfileID)
        {
            SendRequestCommand(new ROGNetworkCommand(ROG_GAMING_CENTER_COMMAND.ROGAURA, DATATYPE.INTEGER, (Int32)ProfileID));
        }

        #region Package
        /// <summary>
        /// Builds the payload first so that the header's Length matches it exactly. The lock keeps
        /// a header and its payload together when the receive thread answers a request while
        /// another thread sends a notification. The calling thread blocks until StoreAsync
        /// finishes; a failed store, an exception or a disposed socket leaves _issent false and
        /// ends the session through Disconnect.
        /// </summary>
        private void SendPackage(ROG_GAMING_CENTER_COMMAND command, ROG_GAMING_CENTER_COMMAND replycommand, ACKTYPE acktype, DATATYPE datatype, Object param)
        {
            Byte[] _payload = GetPayload(datatype, param);
            ROGPackage _package = new ROGPackage() { Command = command, ReplyCommand = replycommand, AckType = acktype, DataType = datatype, Length = _payload.Length };
            Byte[] _header;
            _package.Serialize(out _header);

            Boolean _issent = false;
            try
            {
                lock (g_Writer)
                {
                    g_Writer.WriteBytes(_header);
                    g_Writer.WriteBytes(_payload);
                    TaskCompletionSource<Boolean> _result = new TaskCompletionSource<Boolean>();
                    g_Writer.StoreAsync().Completed = (asyncInfo, asyncStatus) => _result.SetResult(asyncStatus == AsyncStatus.Completed);
                    _issent = _result.Task.Result;
                }
            }
            catch (Exception)
            {
            }
            if (!_issent)
                Disconnect();
        }

        /// <summary>
        /// Numbers are little-endian Int32, text is UTF-16 like the package marker, XML comes as
        /// the builders' bytes.
        /// </summary>
        private static Byte[] GetPayload(DATATYPE datatype, Object param)
        {
            // For example, INTEGER 258 gives 02 01 00 00, STRING "AB" gives 41 00 42 00, and
            // INTEGERARRAY {1, 2} gives 8 bytes. WITHOUTDATA falls to the default case, an empty
            // payload with Length 0.
            switch (datatype)
            {
                case DATATYPE.INTEGER:
                    return BitConverter.GetBytes(Convert.ToInt32(param));
                case DATATYPE.STRING:
                    return Encoding.Unicode.GetBytes((String)param);
                case DATATYPE.INTEGERARRAY:
                    Int32[] _values = (Int32[])param;
                    Byte[] _payload = new Byte[_values.Length * 4];
                    Buffer.BlockCopy(_values, 0, _payload, 0, _payload.Length);
                    return _payload;
                case DATATYPE.XMLDATA:
                case DATATYPE.XMLWITHRAWDATA:
                    return (Byte[])param;
                default:
                    return new Byte[0];
            }
        }

        /// <summary>
        /// Loads count bytes, fewer only when the socket closes; null then.
        /// </summary>
        private Byte[] ReceiveBytes(UInt32 count)
        {
            // LoadAsync may deliver fewer bytes than asked, so each pass requests only what is
            // still missing: for count 20, a first load of 12 makes the second ask for 8. A count
            // of 0 skips the loop and returns an empty array rather than null, so an empty payload
            // doesn't look like a closed socket.
            Byte[] _buffer = new Byte[count];
            UInt32 _offset = 0;
            while (_offset < count)
            {
                TaskCompletionSource<UInt32> _result = new TaskCompletionSource<UInt32>();
                g_Reader.LoadAsync(count - _offset).Completed = (asyncInfo, asyncStatus) =>
                {
                    // A failed or cancelled load, or GetResults throwing, reports 0 bytes, so the
                    // caller treats it as a closed stream instead of waiting.
                    UInt32 _loaded = 0;
                    try
                    {
                        if (asyncStatus == AsyncStatus.Completed)
                            _loaded = asyncInfo.GetResults();
                    }
                    catch (Exception)
                    {
                    }
                    _result.SetResult(_loaded);
                };
                UInt32 _count = _result.Task.Result;
                // Any partial data already copied into _buffer is discarded.
                if (_count == 0)
                    return null;
                Byte[] _part = new Byte[_count];
                g_Reader.ReadBytes(_part);
                Array.Copy(_part, 0, _buffer, _offset, _count);
                _offset += _count;
            }
            return _buffer;
        }

        /// <summary>
        /// Runs on the constructor's background thread. It stops on a closed stream, a header that
        /// doesn't deserialize, a DISCONNECTED package, g_IsStop or any exception, and always
        /// finishes with Disconnect.
        /// </summary>
        private void ReceiveRequest()
        {
            try
            {
                while (!g_IsStop)
                {
                    Byte[] _header = ReceiveBytes(ROGPackage.PackageFieldSize);
                    ROGPackage _package = new ROGPackage();
                    if (_header == null || !_package.Deserialize(ref _header))
                        break;
                    Byte[] _payload = ReceiveBytes((UInt32)_package.Length);
                    // A DISCONNECTED package ends the session without an answer.
                    if (_payload == null || _package.Command == ROG_GAMING_CENTER_COMMAND.DISCONNECTED)
                        break;
                    AnswerRequest(_package, _payload);
                }
            }
            catch (Exception)
            {
            }
            Disconnect();
        }

        /// <summary>
        /// Every package except ACK is answered with one ACK whose ReplyCommand is the request.
        /// ACKs from the phone are ignored, so answers never bounce back and forth.
        /// </summary>
        private void AnswerRequest(ROGPackage request, Byte[] payload)
        {
            ROG_GAMING_CENTER_COMMAND _command = request.Command;
            switch (_command)
            {
                case ROG_GAMING_CENTER_COMMAND.ACK:
                    break;
                case ROG_GAMING_CENTER_COMMAND.INITIALIZATION_FINISH:
                    // Set before the answer goes out, so IsInitialization is already true when the
                    // phone receives its ACK.
                    IsInitialization = true;
                    SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, ACKTYPE.SUCCESS, DATATYPE.WITHOUTDATA, null);
                    break;
                case ROG_GAMING_CENTER_COMMAND.DEVICEINFO:
                    SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, ACKTYPE.SUCCESS, DATATYPE.XMLDATA, GetMachineInformation());
                    break;
                case ROG_GAMING_CENTER_COMMAND.MONITOR:
                    SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, ACKTYPE.SUCCESS, DATATYPE.XMLDATA, GetMonitorInformation());
                    break;
                case ROG_GAMING_CENTER_COMMAND.GAMINGPROFILE:
                    // When ProfileNotify has no profile XML, the phone gets a FAILURE ACK with no
                    // data.
                    Byte[] _profile = GetProfilePayload(ProfileNotify.GetGamingProfileInfo(ref g_ProfileStatus));
                    if (_profile != null)
                        SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, ACKTYPE.SUCCESS, DATATYPE.XMLWITHRAWDATA, _profile);
                    else
                        SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, ACKTYPE.FAILURE, DATATYPE.WITHOUTDATA, null);
                    break;
                default:
                    // A feature the phone changed goes to the desktop UI, which applies it.
                    Boolean _isfeature = _command >= ROG_GAMING_CENTER_COMMAND.SYSTEMFANCONTROL && _command <= ROG_GAMING_CENTER_COMMAND.FANOVERBOOST;
                    // The value is the payload's first four bytes when DataType is INTEGER, e.g.
                    // 01 00 00 00 gives 1, and 0 for any other type. An INTEGER payload shorter
                    // than four bytes throws, which ends the receive loop. The ACK says SUCCESS
                    // for any feature in range whether or not the post succeeded, and FAILURE for
                    // any command not handled here.
                    if (_isfeature)
                        InitializationHelper.AsyncROGGaminCenterStatus(g_SyncFuncMessage, (ROGSYNCFUNC)(sbyte)_command, request.DataType == DATATYPE.INTEGER ? BitConverter.ToInt32(payload, 0) : 0);
                    SendPackage(ROG_GAMING_CENTER_COMMAND.ACK, _command, _isfeature ? ACKTYPE.SUCCESS : ACKTYPE.FAILURE, DATATYPE.WITHOUTDATA, null);
                    break;
            }
        }

        private void Disconnect()
        {
            // After Stop or an earlier Disconnect, this returns without raising anything.
            if (g_IsStop)
                return;
            g_IsStop = true;
            IsInitialization = false;
            g_Socket.Dispose();
            // Raised on whichever thread found the failure, either the receive thread or a sending
            // thread, and not through a synchronization context.
            if (ConnectionStatusEvent != null)
                ConnectionStatusEvent(ConnectStatus.DisconnectClient, null);
        }
        #endregion

        #region Payload builders
        /// <summary>
        /// The assignments after each SelectSection call fill that section. System gets the user,
        /// model, processor, disk, memory, version and real TurboGear mode; Splendid gets the
        /// shared static display mode state.
        /// </summary>
        private Byte[] GetMachineInformation()
        {
            ELVAVELMachineInformation _information = new ELVAVELMachineInformation();
            String _disk, _memory;
            SystemInformationHelper.DisplaySystemInformation(out _disk, out _memory);
            _information.SelectSection("System", null, true);
            _information.UserName = SystemInformationHelper.GetDisplayName();
            _information.ProduceModel = SystemInformationHelper.ProduceModel();
            _information.ProcessorName = SystemInformationHelper.ProcessorName();
            _information.DiskInformation = _disk;
            _information.MemoryInformation = _memory;
            _information.ELVAVELGaminCenterVersion = SystemInformationHelper.ELVAVELGaminCenterVersion();
            _information.RealTurboGearMode = ROGRegSetting.GetRealTurboGearMode();
            _information.SelectSection("Splendid", null, true);
            // Written as text through ToString, e.g. the mode's number and "True" or "False".
            _information.Status = g_SplendidStatus.ToString();
            _information.IsEnabled = g_IsSplendidSupportMode.ToString();
            return _information.GetBytes();
        }

        /// <summary>
        /// The current CPU and GPU readings from the service's monitor pipe, one section each; a
        /// unit the pipe doesn't answer for is left out.
        /// </summary>
        private Byte[] GetMonitorInformation()
        {
            // Each pipe query is waited on with Result, which blocks the receive thread. Numbers
            // are formatted with InvariantCulture, so a reading of 3.5 is sent as "3.5" even where
            // the locale writes "3,5". A negative CPU or GPU index is reset to 0 before that
            // unit's readings are taken.
            ELVAVELMachineInformation _information = new ELVAVELMachineInformation();
            CultureInfo _format = CultureInfo.InvariantCulture;
            if (g_MonitorPipe.GetCPUInformation(true).Result)
            {
                if (g_MonitorPipe.CPUIndex < 0)
                    g_MonitorPipe.CPUIndex = 0;
                _information.SelectSection("CPU", null, true);
                _information.Clock = g_MonitorPipe.CPUFrequency.ToString(_format);
                _information.ClockMax = g_MonitorPipe.CPUMaximumFrequency.ToString(_format);
                _information.Memory = g_MonitorPipe.CPUMemoryFrequency.ToString(_format);
                _information.MemoryMax = g_MonitorPipe.MemoryMaximumFrequency.ToString(_format);
                _information.Voltage = g_MonitorPipe.CPUVoltage.ToString(_format);
                _information.VoltageMax = g_MonitorPipe.CPUMaximumVoltage.ToString(_format);
                _information.Usage = g_MonitorPipe.CPUUsage.ToString(_format);
                _information.Tempture = g_MonitorPipe.CPUTemp.ToString(_format);
                _information.FanSpeed = g_MonitorPipe.CPUFanSpeed.ToString(_format);
            }
            if (g_MonitorPipe.GetGPUInformation(true).Result)
            {
                if (g_MonitorPipe.GPUIndex < 0)
                    g_MonitorPipe.GPUIndex = 0;
                _information.SelectSection("GPU", null, true);
                _information.Clock = g_MonitorPipe.GPUFrequency.ToString(_format);
                _information.ClockMax = g_MonitorPipe.GPUMaximumFrequency.ToString(_format);
                _information.Memory = g_MonitorPipe.GPUMemoryFrequency.ToString(_format);
                _information.MemoryMax = g_MonitorPipe.GPUMemoryMaximumFrequency.ToString(_format);
                _information.Voltage = g_MonitorPipe.GPUVoltage.ToString(_format);
                _information.VoltageMax = g_MonitorPipe.GPUMaximumVoltage.ToString(_format);
                _information.Usage = g_MonitorPipe.GPUUsage.ToString(_format);
                _information.Tempture = g_MonitorPipe.GPUTemp.ToString(_format);
                _information.FanSpeed = g_MonitorPipe.GPUFanSpeed.ToString(_format);
            }
            return _information.GetBytes();
        }

        /// <summary>
        /// The profile XML followed by the icons it gives a Size for, in profile order.
        /// </summary>
        private Byte[] GetProfilePayload(Byte[] profilexml)
        {
            // Null XML gives null, which callers turn into no send or a FAILURE ACK. Icons 1 to 3
            // are appended raw after the XML, with no separators, in 4096-byte reads until
            // GetProfileIconResource returns 0 or less. With 1000 bytes of XML and a 5000-byte
            // icon 1, the reads are 4096 and 904 bytes and the payload is 6000 bytes.
            if (profilexml == null)
                return null;
            MemoryStream _payload = new MemoryStream();
            _payload.Write(profilexml, 0, profilexml.Length);
            Byte[] _buffer = new Byte[4096];
            for (Int32 _index = 1; _index <= 3; _index++)
            {
                if (!ProfileNotify.HaveProfileIconResource(_index))
                    continue;
                Int32 _read;
                while ((_read = ProfileNotify.GetProfileIconResource(_index, _buffer, 0, _buffer.Length)) > 0)
                    _payload.Write(_buffer, 0, _read);
            }
            return _payload.ToArray();
        }
        #endregion
    }
}
