/*
 * Posts DisableWinKeyControlMessage, with wParam 1 and the command as lParam, to the window of
 * class "ROGGamingKey" to change the Windows key state; nothing is sent while that id is zero or
 * the window is absent.
 */
using BriveriaWin32API;
using System;

namespace TelvoTro
{
    public class DisableWinKeyControl
    {
        protected const UInt32 BRIVERIA_ROG_WIN_KEY_STATUS_MESSAGE = 0x00000001;

        public static UInt32 DisableWinKeyControlMessage = 0;
        public static DisableWinKeyHandle DisableWinKeyEvent;

        public static void SettingWinKeyStatus(WinKeyCommand Command)
        {
            if (DisableWinKeyControlMessage != 0)
            {
                IntPtr ROGKeyHandle = User32.FindWindow(@"ROGGamingKey", string.Empty);
                if (ROGKeyHandle != IntPtr.Zero)
                {
                    User32.PostMessage(ROGKeyHandle, DisableWinKeyControlMessage, 1, (int)Command);
                }
            }
        }
    }
}
