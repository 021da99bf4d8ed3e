using System;
using BriveriaWin32API;

namespace TelvoTro
{
    public static class InitializationHelper
    {
        /// <summary>
        /// Every top-level window gets a posted message; a registered message is meant for all
        /// the applications that registered it.
        /// </summary>
        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        /// <summary>
        /// Tells the other applications that registered SyncMessage about a change: the function
        /// goes in wParam and its value in lParam. Returns at once.
        /// </summary>
        public static bool AsyncROGGaminCenterStatus(UInt32 SyncMessage, ROGSYNCFUNC SyncFunc, Int32 Value)
        {
            if (SyncMessage == 0)
                return false;
            return User32.PostMessage(HWND_BROADCAST, SyncMessage, (Int32)SyncFunc, Value);
        }
    }
}
