/*
 * Posts a registered window message with two integer parameters to the top-level window whose
 * class and title are "HCONTROL" and "HControl". Nothing is sent until WindowsHandle has been set
 * by the caller. The message id is obtained on the first send and then cached.
 */
using System;
using System.Linq;
using BriveriaWin32API.ASUSAPI;
using BriveriaWin32API;

namespace TelvoTro
{
    public class ACPISimulationAPIHelper
    {
        public static UInt32 Message
        {
            get { return MSG_WM_ACPISIMULATION_MESSAGE; }
        }

        protected static UInt32 MSG_WM_ACPISIMULATION_MESSAGE = 0;
        public static IntPtr WindowsHandle = IntPtr.Zero;

        public static bool SendParameter(int wParam, int lParam)
        {
            bool bResult = false;

            if (WindowsHandle != IntPtr.Zero)
            {
                // Zero marks the id as not yet obtained, so it is fetched on the first send and
                // reused after that.
                if (MSG_WM_ACPISIMULATION_MESSAGE == 0)
                {
                    MSG_WM_ACPISIMULATION_MESSAGE = BriveriaAPIClass.RegistrySpecialWindowMessage(WindowsHandle, "ACPI Simulation through ATKHotkey from Application");
                }

                IntPtr myWindowshandle = User32.FindWindow("HCONTROL", "HControl");
                if (myWindowshandle != IntPtr.Zero)
                {
                    User32.PostMessage(myWindowshandle, MSG_WM_ACPISIMULATION_MESSAGE, wParam, lParam);
                    bResult = true;
                }
            }
            return bResult;
        }
    }
}
