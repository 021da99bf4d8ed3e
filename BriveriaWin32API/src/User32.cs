/*
 * P/Invoke declarations for user32, secur32, advapi32, wtsapi32 and userenv, with the message and
 * notification constants that go with them. RegisterDeviceNotification and
 * RegisterPowerSettingNotification make WM_DEVICECHANGE and WM_POWERBROADCAST arrive at a window,
 * and each returned handle must go back to its Unregister call. WTSQueryUserToken,
 * DuplicateTokenEx, CreateEnvironmentBlock and CreateProcessAsUser can be chained to start a
 * process as a session's user. Where SetLastError is true, Marshal.GetLastWin32Error gives the
 * cause of a failure.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveriaWin32API
{
    public static class User32
    {
        public const int SW_HIDE = 0;
        /// <summary>
        /// These are wParam values of WM_DEVICECHANGE; with either one, lParam points to a
        /// DEV_BROADCAST_HDR whose dbcc_devicetype tells which longer struct follows.
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        /// <summary>
        /// Flags value 0 for RegisterDeviceNotification and RegisterPowerSettingNotification means
        /// hRecipient is a window handle, so notifications arrive as window messages.
        /// </summary>
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        /// <summary>
        /// This is the wParam of WM_POWERBROADCAST when a registered setting changes; lParam then
        /// points to a POWERBROADCAST_SETTING.
        /// </summary>
        public const int PBT_POWERSETTINGCHANGE = 0x8013;

        /// <summary>Not readonly: RegisterPowerSettingNotification takes it by ref.</summary>
        public static Guid GUID_ACDC_POWER_SOURCE = new Guid("5D3E9A59-E9D5-4B00-A6BD-FF34FF516548");

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(IntPtr lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// WM_COPYDATA overload: the message must be sent, not posted, because the receiver reads
        /// lpData during the call.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, uint message, uint action, IntPtr pChangeFilterStruct);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref int lpdwProcessId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr RegisterPowerSettingNotification(IntPtr hRecipient, ref Guid PowerSettingGuid, int Flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterPowerSettingNotification(IntPtr Handle);

        /// <summary>
        /// NotificationFilter points to unmanaged memory holding a DEV_BROADCAST_DEVICEINTERFACE,
        /// for example written with Marshal.StructureToPtr; IntPtr.Zero is returned on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, int Flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterDeviceNotification(IntPtr Handle);
    }

    public static class WmAPI
    {
        public const int WM_CLOSE = 0x0010;
        public const int WM_POWERBROADCAST = 0x0218;
    }

    public static class Secur32
    {
        /// <summary>
        /// A nonzero result means success; lpnSize is counted in characters and, when the buffer is
        /// too small, receives the size needed.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern byte GetUserNameEx(int nameFormat, System.Text.StringBuilder lpNameBuffer, ref uint lpnSize);
    }

    public static class Advapi32
    {
        /// <summary>
        /// A delegate passed to RegisterServiceCtrlHandlerEx must stay referenced for the service's
        /// life, since native code keeps only a function pointer that the garbage collector can't
        /// see.
        /// </summary>
        public delegate int ServiceControlHandlerEx(int control, int eventType, IntPtr eventData, IntPtr context);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr RegisterServiceCtrlHandlerEx(string lpServiceName, ServiceControlHandlerEx lpHandlerProc, IntPtr lpContext);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DuplicateTokenEx(IntPtr hExistingToken, ACCESS_MASK dwDesiredAccess, ref SECURITY_ATTRIBUTES lpTokenAttributes,
            SECURITY_IMPERSONATION_LEVEL ImpersonationLevel, TOKEN_TYPE TokenType, ref IntPtr phNewToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, string lpCommandLine,
            ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles,
            CreateProcessFlags dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool RevertToSelf();
    }

    public static class Wtsapi32
    {
        public const int NOTIFY_FOR_THIS_SESSION = 0;

        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);

        /// <summary>
        /// The caller must hold SeTcbPrivilege, as a LocalSystem service does, and must close the
        /// returned token with CloseHandle.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        public static extern bool WTSQueryUserToken(uint SessionId, ref IntPtr phToken);
    }

    public static class Userenv
    {
        /// <summary>
        /// The block is Unicode, so CreateProcessAsUser needs CREATE_UNICODE_ENVIRONMENT with it,
        /// and it is freed with DestroyEnvironmentBlock.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool CreateEnvironmentBlock(ref IntPtr lpEnvironment, IntPtr hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        public static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);
    }
}
