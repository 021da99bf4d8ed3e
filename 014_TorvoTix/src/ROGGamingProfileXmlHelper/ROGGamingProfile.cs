/*
 * Reads and writes the settings of one gaming profile as attribute text, using the inherited
 * GetAttributeValue and SetAttributeValue calls, and converts them to bool, int or string. Setting
 * SelectProfileIndex stores the index and passes an element name such as Gaming_Profile_2 to
 * SelectElement. The LaunchApplicationIconIndex fallback also uses that stored index. Each typed
 * getter starts from a fixed default and swaps it for the stored value only when the text is
 * non-empty and parses. Each setter writes value.ToString(), so bools are stored as True or False
 * and ints as decimal text.
 */
using System;

namespace TorvoTix.ROGGamingProfileXmlHelper
{
    /// <summary>
    /// Nothing is cached: every get reads the attribute again and every set writes it at once, so a
    /// value always reflects the attribute text at the moment of the call.
    /// </summary>
    public sealed class ROGGamingProfile : XmlHelper
    {
        // 預設Windwos按鈕功能是否開啟。
        private static bool DEFAULT_WIN_KEY_STATUS = false;

        // 預設Touch Pad的功能是否開啟。
        private static bool DEFAULT_TOUCH_PAD_STATUS = false;
        // 預設ROG功能鍵的功能是否開啟。
        private static bool DEFAULT_ROG_KEY_STATUS = false;
        // 預設開啟ECO模式節能技術
        private static bool DEFAULT_ECO_MODE_STATUS = true;
        // 預設關閉強制風扇全速
        private static int DEFAULT_FANOVERBOOST_MODE = 0;

        // 離開本軟體時是否需要釋放Process資源。
        private static bool DEFAULT_RELEASE_RESOURCE_STATUS = true;

        // 預設Keyboard的背光功能是否開啟。
        private static bool DEFAULT_KEYBOARD_BACKLIGHT_STATUS = false;

        // 預設ESS的功能是否開啟。
        private static bool DEFAULT_ESS_STATUS = false;

        // 預設LightBar的功能是否開啟。
        private static bool DEFAULT_LIGHTBAR_STATUS = true;

        // Thermal Policy 預設關閉
        private static bool DEFAULT_THERMALPOLICY_STATUS = false;

        //Splendid Mode
        private static int DEFAULT_SPLENDID_MODE = 1;
        //AudioWizzard Mode
        private static int DEFAULT_AUDIO_WIZARD_MODE = 5;
        // 預設Turbo Gear的主要模式
        private static int DEFAULT_TURBO_GEAR_MODE = 2;


        /// <summary>
        /// These strings are the attribute names written into the profile XML, including the
        /// spellings TurboGearMoode and DockingFanOffSet. Renaming one leaves values already saved
        /// under the old name unread, and those settings fall back to their defaults.
        /// </summary>
        private static string DEFAULT_TURBO_GEAR_MODE_ATTRIBUTE = "TurboGearMoode";        
        private static string ESS_STATUS_ATTRIBUTE = "ESSStatus";
        private static string WIN_KEY_STATUS_ATTRIBUTE = "WinKeyStatus";
        private static string SPLENDID_MODE_STATUS_ATTRIBUTE = "SplendidMode";
        private static string AUDIO_WIZARD_MODE_ATTRIBUTE = "AudioWizardMode";
        private static string MACROY_KEY_PROFILE_ID_ATTRIBUTE = "MacroKeyProfileID";

        private static string ROGAURA_KEY_PROFILE_ID_ATTRIBUTE = "AuraProfileID";
        private static string KEYBOARD_BACKLIGHT_STATUS_ATTRIBUTE = "KeyboardBacklightStatus";
        private static string RELEASE_RESOURCE_STATUS_ATTRIBUTE = "ReleaseResourceStatus";
        private static string TOUCH_PAD_STATUS_ATTRIBUTE = "TouchPadStatus";
        private static string LAUNCH_APPLICATION_PATH_ATTRIBUTE = "LaunchApplicationPath";
        private static string LAUNCH_APPLICATION_ICON_INDEX_ATTRIBUTE = "LaunchApplicationIconIndex";
        private static string PROFILE_NAME_ATTRIBUTE = "PROFILE_NAME";
        private static string LAST_FOCUSE_PROFILE_ATTRIBUTE = "LastFocuseProfile";
        private static string ROGKEY_STATUS_ATTRIBUTE = "ROGKeyStatus";
        private static string LIGHTBAR_STATUS_ATTRIBUTE = "LightBarStatus";
        private static string ECOMODE_STATUS_ATTRIBUTE = "ECOModeStatus";
        private static string FAN_OVERBOOST_STATUS_ATTRIBUTE = "FanOverboostMode";
        private static string SYSTEM_FAN_OFFSET_ATTRIBUTE = "SystemFanOffset";
        private static string DOCKING_FAN_OFFSET_ATTRIBUTE = "DockingFanOffSet";
        private static string THERMAL_POLICY_ATTRIBUTE = "ThermalPolicy";

        // 目前選擇的Profile的Index
        private int g_SelectProfileIndex;

        /// <summary>
        /// filePath goes to XmlHelper unchanged. g_SelectProfileIndex stays 0 until
        /// SelectProfileIndex is assigned.
        /// </summary>
        public ROGGamingProfile(string filePath) : base(filePath) { }

        /// <summary>
        /// Launch Profile中Application的Icon的索引值。
        /// </summary>
        public int LaunchApplicationIconIndex
        {
            get
            {
                // When the attribute is missing or is not an integer, the result is one less than
                // the selected index. With profile 3 selected that gives 2; before any selection
                // the index is 0, which gives -1.
                int IconIndex = g_SelectProfileIndex - 1;
                string StrIconIndex = GetAttributeValue(LAUNCH_APPLICATION_ICON_INDEX_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrIconIndex))
                {
                    int tmpInt;
                    if (Int32.TryParse(StrIconIndex, out tmpInt))
                        IconIndex = tmpInt;
                }
                return IconIndex;
            }
            set
            {
                // Stored as decimal text, so -1 becomes "-1" and parses back to the same number.
                SetAttributeValue(LAUNCH_APPLICATION_ICON_INDEX_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// 目前選擇的Profile的Index
        /// </summary>
        public int SelectProfileIndex
        {
            get
            {
                return g_SelectProfileIndex;
            }

            set
            {
                // The field is assigned before SelectElement runs, so the new index is kept even
                // if that call throws.
                g_SelectProfileIndex = value;
                // There is no range check: 2 gives Gaming_Profile_2, and 0 or -1 give
                // Gaming_Profile_0 or Gaming_Profile_-1.
                SelectElement("Gaming_Profile_" + value.ToString());
            }
        }

        /// <summary>
        /// Profile中是否關閉Windows Key的屬性。
        /// </summary>
        public bool IsDisableWinKey
        {
            get
            {
                bool WinKeyStatus = DEFAULT_WIN_KEY_STATUS;
                string StrWink = GetAttributeValue(WIN_KEY_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrWink))
                {
                    bool tmpStatus;
                    // Boolean.TryParse accepts True or False in any letter case, with surrounding
                    // whitespace. Text such as 1 or yes fails, and the result stays at the default
                    // false.
                    if (Boolean.TryParse(StrWink, out tmpStatus))
                        WinKeyStatus = tmpStatus;
                }
                return WinKeyStatus;
            }
            set
            {
                SetAttributeValue(WIN_KEY_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中Turbo Gear Mode的模式。
        /// </summary>
        public int TurboGearMode
        {
            get
            {
                int TurboGarMode = DEFAULT_TURBO_GEAR_MODE;
                // Reads the attribute spelled TurboGearMoode. Missing text or text like "high"
                // returns the default 2, while "3" returns 3.
                string StrTurboGearMode = GetAttributeValue(DEFAULT_TURBO_GEAR_MODE_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrTurboGearMode))
                {
                    int tmpTurboGearMode;
                    if (Int32.TryParse(StrTurboGearMode, out tmpTurboGearMode))
                        TurboGarMode = tmpTurboGearMode;
                }
                return TurboGarMode;
            }
            set
            {
                SetAttributeValue(DEFAULT_TURBO_GEAR_MODE_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中SplendidMode的模式。
        /// </summary>
        public int SplendidMode
        {
            get
            {
                int SplendidMode = DEFAULT_SPLENDID_MODE;
                string StrSplendidMode = GetAttributeValue(SPLENDID_MODE_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrSplendidMode))
                {
                    int tmpSplendidMode;
                    // Int32.TryParse accepts leading or trailing whitespace and a sign, so " 07 "
                    // gives 7. Text past the Int32 range, such as "99999999999", fails and returns
                    // the default 1.
                    if (Int32.TryParse(StrSplendidMode, out tmpSplendidMode))
                        SplendidMode = tmpSplendidMode;
                }
                return SplendidMode;
            }
            set
            {
                SetAttributeValue(SPLENDID_MODE_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Macro Key Profile ID
        /// </summary>
        public string MacroKeyProfileID
        {
            get
            {
                // There is no default here: the caller gets whatever GetAttributeValue returns,
                // including for a missing attribute.
                return GetAttributeValue(MACROY_KEY_PROFILE_ID_ATTRIBUTE);
            }
            set
            {
                // value must not be null, because ToString is called on it before
                // SetAttributeValue. A null assignment throws NullReferenceException and nothing
                // is written.
                SetAttributeValue(MACROY_KEY_PROFILE_ID_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Aura Profile ID
        /// </summary>
        public string AuraProfileID
        {
            get
            {
                return GetAttributeValue(ROGAURA_KEY_PROFILE_ID_ATTRIBUTE);
            }
            set
            {
                // The same null rule as MacroKeyProfileID applies, since value.ToString() runs
                // first.
                SetAttributeValue(ROGAURA_KEY_PROFILE_ID_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中ESS的電源轉換技術是否開啟。
        /// </summary>
        public bool IsEnableESS
        {
            get
            {
                // An absent or unparsable ESSStatus reads as false.
                bool ESSStatus = DEFAULT_ESS_STATUS;
                string StrESSStatus = GetAttributeValue(ESS_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrESSStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrESSStatus, out tmpStatus))
                        ESSStatus = tmpStatus;
                }
                return ESSStatus;
            }
            set
            {
                SetAttributeValue(ESS_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中Touch Pad是否關閉。
        /// </summary>
        public bool IsDisableTouchPad
        {
            get
            {
                // An absent TouchPadStatus reads as false, meaning the touch pad is not reported
                // as disabled.
                bool TouchPadStatus = DEFAULT_TOUCH_PAD_STATUS;
                string StrTouchPadStatus = GetAttributeValue(TOUCH_PAD_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrTouchPadStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrTouchPadStatus, out tmpStatus))
                        TouchPadStatus = tmpStatus;
                }
                return TouchPadStatus;
            }
            set
            {
                SetAttributeValue(TOUCH_PAD_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile是否關閉ROG Key的功能。
        /// </summary>
        public bool IsDisableROGKey
        {
            get
            {
                // Missing or malformed ROGKeyStatus text gives false.
                bool ROGKeyStatus = DEFAULT_ROG_KEY_STATUS;
                string StrROGKeyStatus = GetAttributeValue(ROGKEY_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrROGKeyStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrROGKeyStatus, out tmpStatus))
                        ROGKeyStatus = tmpStatus;
                }
                return ROGKeyStatus;
            }
            set
            {
                SetAttributeValue(ROGKEY_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// 提供ECO Mode開啟是否關閉的判斷。
        /// </summary>
        public bool ECOModeStatus
        {
            get
            {
                // ECO mode, LightBar and ReleaseResource are the three on/off settings whose
                // default is true. For ECO mode this means a profile without the attribute reads
                // as enabled.
                bool ECOMode = DEFAULT_ECO_MODE_STATUS;
                string StrECOModeStatus = GetAttributeValue(ECOMODE_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrECOModeStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrECOModeStatus, out tmpStatus))
                        ECOMode = tmpStatus;
                }
                return ECOMode;
            }
            set
            {
                SetAttributeValue(ECOMODE_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// 提供強制風扇全速Mode開啟是否關閉的判斷。
        /// </summary>
        public int FanOverboost
        {
            get
            {
                // Text like "1" gives 1. An empty or non-numeric FanOverboostMode gives 0.
                int FanOverboostmode = DEFAULT_FANOVERBOOST_MODE;
                string StrFanOverboostMode = GetAttributeValue(FAN_OVERBOOST_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrFanOverboostMode))
                {
                    int tmpFanOverboostmode = DEFAULT_FANOVERBOOST_MODE;
                    if (Int32.TryParse(StrFanOverboostMode, out tmpFanOverboostmode))
                        FanOverboostmode = tmpFanOverboostmode;
                }
                return FanOverboostmode;
            }
            set
            {
                SetAttributeValue(FAN_OVERBOOST_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// 提供Light Bar開啟是否關閉的判斷。
        /// </summary>
        public bool IsDisableLightBar
        {
            get
            {
                // A missing or unparsable LightBarStatus returns true, taken from
                // DEFAULT_LIGHTBAR_STATUS.
                bool LightBarStatus = DEFAULT_LIGHTBAR_STATUS;
                string StrLightBarStatus = GetAttributeValue(LIGHTBAR_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrLightBarStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrLightBarStatus, out tmpStatus))
                        LightBarStatus = tmpStatus;
                }
                return LightBarStatus;
            }
            set
            {
                SetAttributeValue(LIGHTBAR_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// 提供Thermal Policy開啟是否關閉的判斷。
        /// </summary>
        public bool IsEnableThermalPolicy
        {
            get
            {
                // An absent ThermalPolicy attribute gives false.
                bool ThermalPolicyStatus = DEFAULT_THERMALPOLICY_STATUS;
                string StrThermalPolicyStatus = GetAttributeValue(THERMAL_POLICY_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrThermalPolicyStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrThermalPolicyStatus, out tmpStatus))
                        ThermalPolicyStatus = tmpStatus;
                }
                return ThermalPolicyStatus;
            }
            set
            {
                SetAttributeValue(THERMAL_POLICY_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Is Release Hooking OR Idle after launch application?
        /// </summary>
        public bool IsEnableReleaseResource
        {
            get
            {
                // Without a valid ReleaseResourceStatus the getter returns true, so a new profile
                // reads as releasing resources.
                bool ReleaseResourceStatus = DEFAULT_RELEASE_RESOURCE_STATUS;
                string StrReleaseResource = GetAttributeValue(RELEASE_RESOURCE_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrReleaseResource))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrReleaseResource, out tmpStatus))
                        ReleaseResourceStatus = tmpStatus;
                }
                return ReleaseResourceStatus;
            }
            set
            {
                SetAttributeValue(RELEASE_RESOURCE_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中AudioWizardMode的模式。
        /// </summary>
        public int AudioWizardMode
        {
            get
            {
                // The default mode 5 is returned when AudioWizardMode is missing or not an
                // integer. For example, "2" gives 2 and "two" gives 5.
                int AudioWizardModeStatus = DEFAULT_AUDIO_WIZARD_MODE;
                string StrAudioWizardModeStatus = GetAttributeValue(AUDIO_WIZARD_MODE_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrAudioWizardModeStatus))
                {
                    int tmpStatus = DEFAULT_AUDIO_WIZARD_MODE;
                    if (Int32.TryParse(StrAudioWizardModeStatus, out tmpStatus))
                        AudioWizardModeStatus = tmpStatus;
                }
                return AudioWizardModeStatus;
            }
            set
            {
                SetAttributeValue(AUDIO_WIZARD_MODE_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Record user system fan offset.
        /// </summary>
        public int SystemFanOffset
        {
            get
            {
                // The zero default is written inline rather than as a named constant. Negative
                // offsets such as "-10" parse and are returned as -10.
                int SystemFanOffset = 0;
                string StrSystemFanOffset = GetAttributeValue(SYSTEM_FAN_OFFSET_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrSystemFanOffset))
                {
                    int tmpSystemFanOffset;
                    if (Int32.TryParse(StrSystemFanOffset, out tmpSystemFanOffset))
                        SystemFanOffset = tmpSystemFanOffset;
                }
                return SystemFanOffset;
            }
            set
            {
                SetAttributeValue(SYSTEM_FAN_OFFSET_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Record user docking fan offset.
        /// </summary>
        public int DockingFanOffset
        {
            get
            {
                // Reads the attribute spelled DockingFanOffSet, with a capital S. A missing or
                // invalid value gives 0.
                int DockingFanOffset = 0;
                string StrDockingFanOffset = GetAttributeValue(DOCKING_FAN_OFFSET_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrDockingFanOffset))
                {
                    int tmpDockingFanOffset;
                    if (Int32.TryParse(StrDockingFanOffset, out tmpDockingFanOffset))
                        DockingFanOffset = tmpDockingFanOffset;
                }
                return DockingFanOffset;
            }
            set
            {
                SetAttributeValue(DOCKING_FAN_OFFSET_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Record Last focuse profile.
        /// </summary>
        public int LastFocuseProfile
        {
            get
            {
                // Falls back to 0 when the attribute is empty or not numeric.
                int LastFocuseProfile = 0;
                string StrLastFocuseProfile = GetAttributeValue(LAST_FOCUSE_PROFILE_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrLastFocuseProfile))
                {
                    int temLastFocuseProfile;
                    if (Int32.TryParse(StrLastFocuseProfile, out temLastFocuseProfile))
                        LastFocuseProfile = temLastFocuseProfile;
                }
                return LastFocuseProfile;
            }
            set
            {
                SetAttributeValue(LAST_FOCUSE_PROFILE_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile中KeyboardBacklight的開啟是否關閉。
        /// </summary>
        public bool IsEnableKeyboardBacklight
        {
            get
            {
                // Without a parsable KeyboardBacklightStatus the backlight reads as off (false).
                bool KeyboardBacklightStatus = DEFAULT_KEYBOARD_BACKLIGHT_STATUS;
                string StrKeyboardBacklightStatus = GetAttributeValue(KEYBOARD_BACKLIGHT_STATUS_ATTRIBUTE);
                if (!string.IsNullOrEmpty(StrKeyboardBacklightStatus))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrKeyboardBacklightStatus, out tmpStatus))
                        KeyboardBacklightStatus = tmpStatus;
                }
                return KeyboardBacklightStatus;
            }
            set
            {
                SetAttributeValue(KEYBOARD_BACKLIGHT_STATUS_ATTRIBUTE, value.ToString());
            }
        }

        /// <summary>
        /// Profile Launch Application的執行路徑。
        /// </summary>
        public string LaunchApplicationPath
        {
            // Passed through as raw text in both directions, with no ToString call. A null
            // assignment is therefore handed to SetAttributeValue as is.
            get { return GetAttributeValue(LAUNCH_APPLICATION_PATH_ATTRIBUTE); }
            set { SetAttributeValue(LAUNCH_APPLICATION_PATH_ATTRIBUTE, value); }
        }

        /// <summary>
        /// Profile是否需求使用系統管理員的權限開啟。
        /// </summary>
        public bool RequiredAdministrator
        {
            get
            {
                // Uses the literal attribute name RequiredAdministrator rather than a field, and
                // defaults to false when the text is empty or does not parse.
                bool RequiredAdministrator = false;
                string StrRequiredAdministrator = GetAttributeValue("RequiredAdministrator");

                if (!string.IsNullOrEmpty(StrRequiredAdministrator))
                {
                    bool tmpStatus;
                    if (Boolean.TryParse(StrRequiredAdministrator, out tmpStatus))
                        RequiredAdministrator = tmpStatus;
                }
                return RequiredAdministrator;
            }
            set
            {
                SetAttributeValue("RequiredAdministrator", value.ToString());
            }
        }

        /// <summary>
        /// Reads and writes the upper-case attribute PROFILE_NAME as raw text, with no default.
        /// </summary>
        public string ProfileName
        {
            get { return GetAttributeValue(PROFILE_NAME_ATTRIBUTE); }
            set { SetAttributeValue(PROFILE_NAME_ATTRIBUTE, value); }
        }
    }
}
