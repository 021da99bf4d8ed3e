using System.Runtime.InteropServices;
using TelvoTro.ROGFreeUpMemory;

namespace TelvoTro.ELVAVELFreeUpMemory
{
    /// <summary>
    /// A Metro app as the native process list reports it: the base record, then its package.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct MetroProcessInformation
    {
        public ProcessInformation BaseInformation;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string PackageFamilyName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ServerName;
    }

    /// <summary>
    /// A desktop, tray or taskbar app: the base record and its tray icon data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct DesktopProcessInformation
    {
        public ProcessInformation BaseInformation;
        public TRAYDATA TrayItemInfo;
    }
}
