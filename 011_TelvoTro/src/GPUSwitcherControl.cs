/*
 * Sends the shared control message with wParam 1 and lParam 0 to the key window through the base
 * class helper.
 */
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using PriveTo;

namespace TelvoTro
{
    public class GPUSwitcherControl : BaseROGKeyControlHelper
    {
        /// <summary>
        /// GPU Switcher 顯示功能訊息
        /// </summary>
        public static void DisplaySwitchMessage()
        {
            BaseROGKeyControlHelper.SendMessageToROGKey(1, 0);
        }
    }
}
