using PriveTo;
using TelvoTro;
using TelvoTro.ROGRegistry;
using System.Windows.Forms;

namespace DorraBex
{
    /// <summary>
    /// The TurboGear modes of the service: KeepMode is the profile the user chose (registry
    /// "TurboGearMode"), CurrentMode the one applied now ("RealTurboGearMode"), and IsACMode the power
    /// source seen by the last CheckStatus.
    /// </summary>
    public class TurboGearModeClass
    {
        // The model's SupportTurboGearMode: 2 and 4 have Manual, 3 and more have Optimized and Extreme.
        public int ModeCount { private get; set; }

        public bool IsACMode { get; private set; } = true;

        public TurboGearMode KeepMode
        {
            get { return (TurboGearMode)ROGRegSetting.GetTurboGearMode(); }
            set { ROGRegSetting.SetTurboGearMode((int)value); }
        }

        public TurboGearMode CurrentMode
        {
            get { return (TurboGearMode)RelayCommandHelper.RealTurboGearMode; }
            set { RelayCommandHelper.RealTurboGearMode = (int)value; }
        }

        /// <summary>
        /// Reads the power source, and keeps Standard when the kept mode is one this model lacks,
        /// once the mode count is known.
        /// </summary>
        public void CheckStatus()
        {
            IsACMode = SystemInformation.PowerStatus.PowerLineStatus != PowerLineStatus.Offline;
            TurboGearMode Mode = KeepMode;
            bool IsSupported = (Mode == TurboGearMode.Standard)
                || ((Mode == TurboGearMode.Optimized || Mode == TurboGearMode.Extreme) && ModeCount >= 3)
                || (Mode == TurboGearMode.Manual && (ModeCount == 2 || ModeCount == 4));
            if (!IsSupported && ModeCount > 0)
            {
                KeepMode = TurboGearMode.Standard;
            }
        }

        /// <summary>
        /// After a resume the mode is set again when the power source changed during sleep or the
        /// applied mode is not the kept one.
        /// </summary>
        public bool SettingStatusAfterResume()
        {
            bool WasACMode = IsACMode;
            CheckStatus();
            return WasACMode != IsACMode || KeepMode != CurrentMode;
        }
    }
}
