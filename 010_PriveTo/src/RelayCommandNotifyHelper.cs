/*
 * Keeps static copies of values from the Notify registry key and of the GPU limiter text. The
 * static constructor loads them once on first use of the class, and NotifyChange can be called
 * again to reload them, after which RegistryChangeAction is invoked. For the zh-CN UI culture,
 * GetGPUPreLimit picks a label from GPUPrefLimit_CN by the limiter ID read through
 * RelayCommandHelper; for other cultures it returns RelayCommandHelper's stored string.
 */
using Microsoft.Win32;

using System;
using System.Globalization;

namespace PriveTo
{
    /// <summary>
    /// RelayCommandNotifyHelper
    /// </summary>
    public static class RelayCommandNotifyHelper
    {
        /// <summary>
        /// Invoked at the end of each NotifyChange, even when the Notify key is missing. An
        /// exception while reading skips it, and an exception thrown by the callback is swallowed.
        /// </summary>
        public static Action RegistryChangeAction = null;

        public static string GPUPerLimiter { get; internal set; }
        public static int GPUPerLimiterID { get; internal set; }

        public static int RealTurboGearMode { get; internal set; }

        public static int SplendidMode { get; internal set; }

        public static int AudioWizardMode { get; internal set; }

        public static bool IsSplendidSpportMode { get; internal set; }

        /// <summary>
        /// Captured once when the class initializes, so a later culture change is not seen.
        /// </summary>
        public static string strCurLanguage = CultureInfo.CurrentUICulture.Name;
        public static string[] GPUPrefLimit_CN = { "总功耗限制", "温度限制", "可靠性电压限制", "操作电压限制", "使用率限制", "SLI GPU Boost 同步" };

        /// <summary>
        /// Assigning RegistryChangeAction runs this constructor first, so the initial load never
        /// runs the callback.
        /// </summary>
        static RelayCommandNotifyHelper()
        {
            NotifyChange();
        }

        /// <summary>
        /// GetGPUPreLimit
        /// </summary>
        /// <returns></returns>
        public static string GetGPUPreLimit()
        {
            if (strCurLanguage == "zh-CN")
            {
                string strLimit = GPUPrefLimit_CN[0];

                int lLimitID = RelayCommandHelper.GPUPerLimiterID;
                // IDs 0 to 5 select a label. The -1 returned for a missing value, or any ID of 6
                // or more, falls back to the first entry.
                if (-1 < lLimitID && lLimitID < GPUPrefLimit_CN.Length)
                {
                    strLimit = GPUPrefLimit_CN[lLimitID];
                }
                return strLimit;
            }
            else 
            {
                return RelayCommandHelper.GPUPerLimiter;
            }
        }

        /// <summary>
        /// NotifyChange
        /// </summary>
        public static void NotifyChange()
        {
            try
            {
                RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null != localMachineReg)
                {
                    RegistryKey sub = localMachineReg.OpenSubKey(RelayCommandHelper.DEFAULT_NOTIFY_REGISTRY_INFORMATION, false);
                    if (null != sub)
                    {
                        // Refreshed only when the Notify key opens. GetGPUPreLimit opens the
                        // registry again through RelayCommandHelper on its own.
                        GPUPerLimiter = GetGPUPreLimit();
                        object currentValue = sub.GetValue("RealTurboGearMode", 0);
                        if (null != currentValue)
                        {
                            // Stored raw, without the 1..4 clamp that
                            // RelayCommandHelper.RealTurboGearMode applies.
                            RealTurboGearMode = Convert.ToInt32(currentValue);
                        }

                        // Missing values fall back to 1, 6 and 1 for these three reads. A
                        // non-numeric value throws, which leaves the properties after it unchanged
                        // and skips RegistryChangeAction.
                        currentValue = sub.GetValue("Splendid", 1);
                        if (null != currentValue)
                        {
                            SplendidMode = Convert.ToInt32(currentValue);
                        }

                        currentValue = sub.GetValue("AudioWizard", 6);
                        if (null != currentValue)
                        {
                            AudioWizardMode = Convert.ToInt32(currentValue);
                        }

                        currentValue = sub.GetValue("IsSplendidSupportedMode", 1);
                        if (null != currentValue)
                        {
                            IsSplendidSpportMode = (Convert.ToInt32(currentValue) == 1);
                        }

                        sub.Close();
                    }
                    localMachineReg.Close();
                }
                if (RegistryChangeAction != null)
                {
                    RegistryChangeAction();
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
