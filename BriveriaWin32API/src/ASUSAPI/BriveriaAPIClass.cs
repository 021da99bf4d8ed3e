using System;
using System.Security.Principal;

namespace BriveriaWin32API.ASUSAPI
{
    public static class BriveriaAPIClass
    {
        private const uint MSGFLT_ALLOW = 1;

        /// <summary>
        /// Registers the named window message and lets it through to hwnd from processes of
        /// lower integrity (the service, the hotkey process). Returns the message id, 0 on failure.
        /// </summary>
        public static uint RegistrySpecialWindowMessage(IntPtr hwnd, string name)
        {
            uint message = User32.RegisterWindowMessage(name);
            if (message != 0 && hwnd != IntPtr.Zero)
            {
                User32.ChangeWindowMessageFilterEx(hwnd, message, MSGFLT_ALLOW, IntPtr.Zero);
            }
            return message;
        }

        public static bool IsUserAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Asks the hotkey process (the "HControl" window that also takes the ACPI simulation
        /// message) to report the touchpad status: it answers by posting message to hwnd.
        /// </summary>
        public static void RequestTouchpadStatusSync(uint message, IntPtr hwnd)
        {
            IntPtr hotkeyWindow = User32.FindWindow("HCONTROL", "HControl");
            if (hotkeyWindow != IntPtr.Zero)
            {
                User32.PostMessage(hotkeyWindow, message, 0, hwnd.ToInt32());
            }
        }
    }
}
