/*
 * Defines two sequential Unicode structs packed without padding, for passing records through
 * native interop. One holds a process entry with fixed-size inline text buffers, and the other
 * holds a tray entry of window, message and icon fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TelvoTro.ROGFreeUpMemory
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct ProcessInformation
    {
        public uint ProcessID;
        public uint Reserve;
        public IntPtr Icon;
        /// <summary>
        /// ByValTStr with the Unicode charset embeds a 260-character UTF-16 buffer (520 bytes)
        /// directly in the struct; the marshaller truncates longer strings.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string FileFullPath;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string WindowTitle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Description;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct TRAYDATA
    {
        public IntPtr hwnd;        //HWND 
        public uint uID;         //UINT 
        public uint uCallbackMessage; //UINT 
        public uint Reserved1;
        public uint Reserved2;
        public IntPtr hIcon;       //HICON
    }
};
