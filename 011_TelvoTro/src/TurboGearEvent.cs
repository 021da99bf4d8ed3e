using System;

namespace TelvoTro
{
    /// <summary>
    /// This is call back function that subscriber provide to turbo-gear. 
    /// </summary>
    /// <param name="eventType">The type of event.</param>
    public delegate void TurboGearChangeEventHandle(Int32 eventType);
}
