using System;
using System.Collections.Generic;

namespace PriveTo.TuningInformation
{
    /// <summary>
    /// Delegate for system information.
    /// </summary>
    /// <param name="TuningID">Overclocking ID</param>
    /// <param name="DefaultValue">Current Status</param>
    /// <param name="Reply">All Status</param>
    public delegate void DelegateMessage(UInt32 TuningID, decimal DefaultValue, List<decimal> Reply);
    /// <summary>
    /// Carries only a list of integers, with no tuning ID or default value, unlike DelegateMessage.
    /// </summary>
    public delegate void GPUDelegateMessage(List<int> ValueList);
}
