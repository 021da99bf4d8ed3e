/*
 * Declares a callback type that receives two 32-bit integer message parameters.
 */
using System;

namespace TelvoTro
{
    public delegate void DisableWinKeyHandle(Int32 wParam, Int32 lParam);
}
