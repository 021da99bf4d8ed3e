using System;

namespace TelvoTro
{
    /// <summary>
    /// For ROGGameFirst
    /// </summary>
    public delegate void GameFirstVChangeHandler(UInt64 AppEvent, String Status);
    /// <summary>
    /// For ROGGameFirstIV
    /// </summary>
    public delegate void GameFirstIVChangeHandler(UInt64 AppEvent, String Status);
    /// <summary>
    /// For ROGGameFirstIV Message indicates current gaming mode
    /// </summary>
    public delegate void GameFirstMessageChangeHandler(UInt64 AppEvent, EGamingFirstIIIMode DisplayMessage);
}
