// Stand-in for the ATK ACPI device (the notebook firmware's ATK interface reached through WMI,
// and the hotkey process that relays its notifications). Not the device: a plain stand-in that
// keeps the device state in memory, so that what SVED sets for a device id is what STSD reads.
// It reports no docking station, no double power supply and eco mode off.
using System.Collections.Generic;

namespace BriveriaWin32API
{
    public class ATKLib
    {
        /// <summary>Method ids: "STSD" reads a device's status, "SVED" sets a device.</summary>
        public const uint STSD = 0x53545344;
        public const uint SVED = 0x53564544;

        private static readonly Dictionary<int, uint> devices = new Dictionary<int, uint>();
        private bool initialized;

        public bool InitializeATKACPIdevice()
        {
            initialized = true;
            return true;
        }

        public void UninitializeATKACPIDevice()
        {
            initialized = false;
        }

        /// <summary>STSD: the status last set for the device id (0 if never set).</summary>
        public bool One_WMIMethod_INT(uint methodId, int deviceId, ref uint result)
        {
            if (!initialized || methodId != STSD)
                return false;
            lock (devices)
            {
                devices.TryGetValue(deviceId, out result);
            }
            return true;
        }

        /// <summary>SVED: sets the device id to value; result 1 reports success.</summary>
        public bool Two_WMIMethod_INT(uint methodId, int deviceId, int value, ref uint result)
        {
            if (!initialized || methodId != SVED)
                return false;
            lock (devices)
            {
                devices[deviceId] = (uint)value;
            }
            result = 1;
            return true;
        }
    }

    public enum DOCKING_STATUS
    {
        DOCKING_STATUS_DOCKED,
        DOCKING_STATUS_PHONE_DOCKED,
        DOCKING_STATUS_PHONE_UNDOCKED
    }

    public enum DOUBLE_POWER_STATUS
    {
        DOUBLE_POWER_STATUS_NORMAL,
        DOUBLE_POWER_STATUS_STANDARD,
        DOUBLE_POWER_STATUS_HIGH,
        DOUBLE_POWER_STATUS_LOW
    }

    public static class ATKHelper
    {
        public static bool IsEnableECOMode()
        {
            return false;
        }

        /// <summary>False: no docking station answers.</summary>
        public static bool GetDockingStatus(ref DOCKING_STATUS status)
        {
            return false;
        }

        /// <summary>False: no double power supply answers.</summary>
        public static bool GetPowerStatus(ref DOUBLE_POWER_STATUS status)
        {
            return false;
        }
    }

    public static class ATKHotkeyAPI
    {
        public enum ATK_HotkeyNotification
        {
            ATK_CONTROL_CENTER = 1,
            GAMING_CENTER,
            ASUS_SETTING,
            FAN_OVER_BOOST,
            TOUCHPAD_ON_OFF
        }

        public enum ATK_ControlMethodWarrantyReminder
        {
            BEFORE_W = 1
        }
    }

    public static class PrecisionTouchpadHelper
    {
        /// <summary>The registered message the hotkey process reports the touchpad status with.</summary>
        public static uint TOUCHPAD_MESSAGE;
    }
}
