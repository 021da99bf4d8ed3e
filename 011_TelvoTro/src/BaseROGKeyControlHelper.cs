/*
 * Posts ControlMessage to the window of class "ROGGamingKey" once that id has been set to a
 * non-zero value; if it is still zero or the window isn't found, nothing is sent.
 */
using System;
using BriveriaWin32API;

namespace TelvoTro
{
    public abstract class BaseROGKeyControlHelper
    {
        public static uint ControlMessage = 0;
        public static string ControlMessageMessageString = @"BRIVERIA ROG Gaming Center Control Message With ROG Key";

        public static void SendMessageToROGKey(int wParam, int lParam)
        {
            if (ControlMessage != 0)
            {
                IntPtr ROGKeyHandle = User32.FindWindow(@"ROGGamingKey", string.Empty);
                if (ROGKeyHandle != IntPtr.Zero)
                {
                    User32.PostMessage(ROGKeyHandle, ControlMessage, wParam, lParam);
                }
            }
        }
    }
}
