using System;

namespace TelvoTro
{
    /// <summary>
    /// For Splendid applocation return call-back function
    /// </summary>
    /// <param name="AppEvent">0x10:Hotkey enable status has changed, 0x11:Hotkey mode has changed</param>
    /// <param name="DisplayMessage">hotkey mode</param>
    /// <param name="IsEnable">The enable status of Spendid</param>
    public delegate void SplendidMessageChangeHandler(UInt64 AppEvent, ESplendidMode DisplayMessage, Boolean IsEnable);
}
