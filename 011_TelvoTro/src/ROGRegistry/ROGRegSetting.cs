/*
 * Reads and writes the service's settings as HKLM registry values. Most members go through one
 * private GetValue and SetValue pair, the installer check and the XMP key removal open keys
 * themselves, and two members only read RelayCommandHelper. Reads never throw: a missing key, a
 * missing value or any registry error gives the caller's default. Writes create the key path as
 * needed and silently drop any failure, so a caller can't tell that a write failed.
 */
using BriveriaWin32API.MSIControlLibrary;
using Microsoft.Win32;
using PriveTo;
using System;

namespace TelvoTro.ROGRegistry
{
    /// <summary>
    /// Restart notice kinds, stored as the reboot flag. TurboGearMessage lays out 0 to 2;
    /// NO_REBOOT means no restart is pending.
    /// </summary>
    public enum RebootFlag
    {
        SwitchStandardMode = 0,
        Customization = 1,
        OverclockConfigureFile = 2,
        DriverMessage = 3,
        /// <summary>
        /// HaveRebootFlag returns this value when no flag is stored, which is the case after every
        /// restart because the flag lives in the volatile key.
        /// </summary>
        NO_REBOOT = 4,
    }

    /// <summary>
    /// The service's settings in HKLM (64-bit view), beside the values RelayCommandHelper keeps.
    /// The reboot flag and the GPU OC status live in a volatile key, so a restart clears them.
    /// </summary>
    public static class ROGRegSetting
    {
        /// <summary>
        /// RegistryOptions.Volatile takes effect only when CreateSubKey creates the key; if this
        /// key already exists, it is opened as it is.
        /// </summary>
        public static readonly string DEFAULT_VOLATILE_REGISTRY_INFORMATION = RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION + @"\Volatile";
        /// <summary>
        /// RemoveXMPProfileRegistry deletes this whole subkey, and XMPFrequency, SupportXMPProfile
        /// and CurrentMemoryStatus go with it.
        /// </summary>
        public static readonly string DEFAULT_XMP_REGISTRY_INFORMATION = RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION + @"\XMPProfile";
        /// <summary>
        /// The installer's volatile key (005 Installer1.g_strSetupFlag, 32-bit view): it exists
        /// while an install runs, and Status 1 lets the installer go on.
        /// </summary>
        public static readonly string DEFAULT_INSTALLER_REGISTRY_INFORMATION = MSIControlHelper.SETUP_FLAG_KEY;

        /// <summary>
        /// Returns defaultValue when the key is missing, when the value is missing
        /// (RegistryKey.GetValue falls back to it) or when opening throws, for example on access
        /// denied. Keys are opened read-only.
        /// </summary>
        private static object GetValue(string keyName, string name, object defaultValue, RegistryView view = RegistryView.Registry64)
        {
            object val = defaultValue;
            try
            {
                // Opening the base key with an explicit view makes a 32-bit process read the
                // 64-bit hive instead of its redirected WOW6432Node copy.
                using (RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey sub = localMachineReg.OpenSubKey(keyName, false))
                {
                    if (null != sub)
                    {
                        val = sub.GetValue(name, defaultValue);
                    }
                }
            }
            catch (Exception)
            {
            }
            return val;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates every missing level of keyName, so a first write
        /// needs no setup; any exception, such as missing admin rights, is swallowed.
        /// </summary>
        private static void SetValue(string keyName, string name, object value, RegistryOptions options = RegistryOptions.None, RegistryView view = RegistryView.Registry64)
        {
            try
            {
                using (RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey RegKey = localMachineReg.CreateSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree, options))
                {
                    // Strings are stored as REG_SZ and everything else as REG_DWORD, so callers
                    // turn booleans into 1 or 0 first, as EnableGPUOC and SetSupportXMPProfile do.
                    RegKey.SetValue(name, value, value is string ? RegistryValueKind.String : RegistryValueKind.DWord);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A DWORD comes back as an int, and a REG_SZ such as "12" is parsed to 12. Text that isn't
        /// a number makes Convert throw, which gives defaultValue.
        /// </summary>
        private static int GetInt(string keyName, string name, int defaultValue)
        {
            try
            {
                return Convert.ToInt32(GetValue(keyName, name, defaultValue));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static int GetCommonInt(string name, int defaultValue = 0)
        {
            return GetInt(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION, name, defaultValue);
        }

        private static void SetCommon(string name, object value)
        {
            SetValue(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION, name, value);
        }

        /// <summary>
        /// Only the exact value 1 counts as enabled; 0, 2 or a missing value all read as false.
        /// </summary>
        public static bool IsEnableNormalLog() { return GetCommonInt("NormalLog") == 1; }
        public static void EnableNormalLog() { SetCommon("NormalLog", 1); }
        public static bool IsEnableAgingLog() { return GetCommonInt("AgingLog") == 1; }

        public static string GetAgingToolsLogDirectory(string defaultDirectory)
        {
            return GetValue(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION, "AgingToolsLogDirectory", defaultDirectory).ToString();
        }

        /// <summary>
        /// Returns false when the registry can't be read.
        /// </summary>
        public static bool IsInstallRuning(ref bool IsRunning)
        {
            // Only the key's existence is checked; its Status value isn't read. The 32-bit view
            // matches the view SetTuningFinished writes to. A true return means IsRunning was set;
            // on false, IsRunning keeps the caller's value.
            try
            {
                using (RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_INSTALLER_REGISTRY_INFORMATION, false))
                {
                    IsRunning = null != sub;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// If the installer key is absent, this call creates it as volatile, so it exists until the
        /// next restart.
        /// </summary>
        public static void SetTuningFinished()
        {
            SetValue(DEFAULT_INSTALLER_REGISTRY_INFORMATION, "Status", 1, RegistryOptions.Volatile, RegistryView.Registry32);
        }

        /// <summary>
        /// Not read from the registry here; the value comes straight from RelayCommandHelper, as
        /// does GetRealTurboGearMode.
        /// </summary>
        public static bool HasBeenUsed
        {
            get { return RelayCommandHelper.StartUsed; }
        }

        public static void SetSupportTurboGearMode(int Mode) { SetCommon("SupportTurboGearMode", Mode); }
        public static int GetSupportTurboGearMode() { return GetCommonInt("SupportTurboGearMode"); }
        public static void SetSupportOverClockType(int Type) { SetCommon("SupportOverClockType", Type); }
        public static int GetSupportOverClockType() { return GetCommonInt("SupportOverClockType"); }
        public static void SetConfigVer(string Version) { SetCommon("ConfigVersion", Version); }

        public static bool EnableGPUOC
        {
            get { return GetCommonInt("EnableGPUOC") == 1; }
            set { SetCommon("EnableGPUOC", value ? 1 : 0); }
        }

        public static int ReInitialXTUService
        {
            get { return GetCommonInt("ReInitialXTUService"); }
            set { SetCommon("ReInitialXTUService", value); }
        }

        public static void SetLockedModeFlag() { SetCommon("LockedMode", 1); }
        public static void ClearLockedModeFlag() { SetCommon("LockedMode", 0); }

        public static void SetRebootFlag(int Flag)
        {
            SetValue(DEFAULT_VOLATILE_REGISTRY_INFORMATION, "RebootFlag", Flag, RegistryOptions.Volatile);
        }

        /// <summary>
        /// Returns the stored int rather than a RebootFlag, so callers compare it against
        /// (int)RebootFlag values; when nothing is stored the result is NO_REBOOT (4).
        /// </summary>
        public static int HaveRebootFlag()
        {
            return GetInt(DEFAULT_VOLATILE_REGISTRY_INFORMATION, "RebootFlag", (int)RebootFlag.NO_REBOOT);
        }

        public static void KeepOCStatusOnVolatile(int Status)
        {
            SetValue(DEFAULT_VOLATILE_REGISTRY_INFORMATION, "GPUTweakOCStatus", Status, RegistryOptions.Volatile);
        }

        /// <summary>
        /// True only when KeepOCStatusOnVolatile has stored exactly 1 since the last restart; a
        /// missing value reads as 0.
        /// </summary>
        public static bool GPUTweakIsOCStatusOnVolatile()
        {
            return GetInt(DEFAULT_VOLATILE_REGISTRY_INFORMATION, "GPUTweakOCStatus", 0) == 1;
        }

        public static string XMPFrequencyFromRegsitry
        {
            // Returns an empty string when nothing is stored; a DWORD stored here would come back
            // as its decimal text.
            get { return GetValue(DEFAULT_XMP_REGISTRY_INFORMATION, "XMPFrequency", string.Empty).ToString(); }
            // Null is stored as an empty string, because RegistryKey.SetValue rejects a null
            // value.
            set { SetValue(DEFAULT_XMP_REGISTRY_INFORMATION, "XMPFrequency", value ?? string.Empty); }
        }

        public static void SetSupportXMPProfile(bool IsSupport)
        {
            SetValue(DEFAULT_XMP_REGISTRY_INFORMATION, "SupportXMPProfile", IsSupport ? 1 : 0);
        }

        public static int CurrentMemoryStatus
        {
            set { SetValue(DEFAULT_XMP_REGISTRY_INFORMATION, "CurrentMemoryStatus", value); }
        }

        /// <summary>
        /// throwOnMissingSubKey is false, so deleting an absent key does nothing; other failures
        /// are swallowed.
        /// </summary>
        public static void RemoveXMPProfileRegistry()
        {
            try
            {
                using (RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    localMachineReg.DeleteSubKeyTree(DEFAULT_XMP_REGISTRY_INFORMATION, false);
                }
            }
            catch (Exception)
            {
            }
        }

        public static int GetRealTurboGearMode() { return RelayCommandHelper.RealTurboGearMode; }
        /// <summary>
        /// Unlike the other common values, a missing TurboGearMode reads as 1.
        /// </summary>
        public static int GetTurboGearMode() { return GetCommonInt("TurboGearMode", 1); }
        public static void SetTurboGearMode(int Mode) { SetCommon("TurboGearMode", Mode); }
        public static bool GetECOModeStatus() { return GetCommonInt("ECOModeStatus") == 1; }
        /// <summary>
        /// Passes null as the default so that an absent value can be told apart from a stored 0,
        /// which GetECOModeStatus can't do.
        /// </summary>
        public static bool HasECOModeStatus() { return GetValue(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION, "ECOModeStatus", null) != null; }
        public static bool IsRelpaceATKPackage() { return GetCommonInt("ReplaceATKPackage") == 1; }

        public static string UsedATKPackagePath
        {
            set { SetCommon("UsedATKPackagePath", value ?? string.Empty); }
        }

        public static int UseConnectMode
        {
            get { return GetCommonInt("UseConnectMode"); }
        }

        public static int FanOverBoostFullStatus
        {
            get { return GetCommonInt("FanOverBoostFullStatus"); }
        }

        /// <summary>
        /// ConnectStatus, MacAddress and DeviceName go to RelayCommandHelper's notify key rather
        /// than the common key, and this class only writes them.
        /// </summary>
        public static int ConnectStatus
        {
            set { SetValue(RelayCommandHelper.DEFAULT_NOTIFY_REGISTRY_INFORMATION, "ConnectStatus", value); }
        }

        public static string MacAddress
        {
            set { SetValue(RelayCommandHelper.DEFAULT_NOTIFY_REGISTRY_INFORMATION, "MacAddress", value ?? string.Empty); }
        }

        public static string DeviceName
        {
            set { SetValue(RelayCommandHelper.DEFAULT_NOTIFY_REGISTRY_INFORMATION, "DeviceName", value ?? string.Empty); }
        }
    }
}
