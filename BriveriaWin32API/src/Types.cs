/*
 * Win32 enum values and sequential-layout types for the P/Invoke calls in User32.cs. ACCESS_MASK,
 * SECURITY_IMPERSONATION_LEVEL and TOKEN_TYPE go to DuplicateTokenEx. CreateProcessFlags,
 * SECURITY_ATTRIBUTES, STARTUPINFO and PROCESS_INFORMATION go to CreateProcessAsUser, and
 * CopyDataStruct goes to SendMessage. The DEV_BROADCAST and POWERBROADCAST structs map the
 * payloads of device and power notifications. Each enum has only the listed Win32 values, and
 * field order and types must match the native layouts.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveriaWin32API
{
    public enum RT
    {
        MANIFEST = 24
    }

    [Flags]
    public enum LoadLibraryFlags : uint
    {
        LOAD_LIBRARY_AS_DATAFILE = 0x00000002
    }

    public enum EXTENDED_NAME_FORMAT
    {
        NameSamCompatible = 2,
        NameDisplay = 3
    }

    [Flags]
    public enum ACCESS_MASK : uint
    {
        MAXIMUM_ALLOWED = 0x02000000
    }

    public enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityIdentification = 1
    }

    public enum TOKEN_TYPE
    {
        TokenPrimary = 1
    }

    [Flags]
    public enum CreateProcessFlags : uint
    {
        /// <summary>
        /// CREATE_UNICODE_ENVIRONMENT must accompany an environment block from
        /// CreateEnvironmentBlock, which is Unicode; flags combine with |.
        /// </summary>
        CREATE_NEW_CONSOLE = 0x00000010,
        NORMAL_PRIORITY_CLASS = 0x00000020,
        CREATE_UNICODE_ENVIRONMENT = 0x00000400
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CopyDataStruct
    {
        /// <summary>
        /// cbData counts the bytes at lpData, and dwData is a caller-defined value passed through
        /// as is. The pointed-to data must stay valid until SendMessage returns.
        /// </summary>
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>A class, so GlobalMemoryStatusEx takes it without ref.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MEMORYSTATUSEX
    {
        /// <summary>
        /// Win32 rejects the call unless dwLength holds the structure size: 2 uints and 7 ulongs
        /// give 8 + 56 = 64 bytes.
        /// </summary>
        public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
        public uint dwMemoryLoad;
        public ulong ullTotalPhys;
        public ulong ullAvailPhys;
        public ulong ullTotalPageFile;
        public ulong ullAvailPageFile;
        public ulong ullTotalVirtual;
        public ulong ullAvailVirtual;
        public ulong ullAvailExtendedVirtual;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DEV_BROADCAST_HDR
    {
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DEV_BROADCAST_DEVICEINTERFACE
    {
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
        /// <summary>
        /// The fixed array sizes give a field area of 12 + 16 + 255 × 2 = 538 bytes, since chars
        /// are 2 bytes under CharSet.Unicode.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] dbcc_classguid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public char[] dbcc_name;
    }

    /// <summary>
    /// Pack = 4 keeps Data at offset 20, right after the 16-byte Guid and the 4-byte DataLength, so
    /// Data reads the first byte of the setting's value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct POWERBROADCAST_SETTING
    {
        public Guid PowerSetting;
        public uint DataLength;
        public byte Data;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct STARTUPINFO
    {
        public int cb;
        public string lpReserved;
        public string lpDesktop;
        public string lpTitle;
        public uint dwX;
        public uint dwY;
        public uint dwXSize;
        public uint dwYSize;
        public uint dwXCountChars;
        public uint dwYCountChars;
        public uint dwFillAttribute;
        public uint dwFlags;
        public short wShowWindow;
        public short cbReserved2;
        public IntPtr lpReserved2;
        public IntPtr hStdInput;
        public IntPtr hStdOutput;
        public IntPtr hStdError;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public int dwProcessId;
        public int dwThreadId;
    }
}
