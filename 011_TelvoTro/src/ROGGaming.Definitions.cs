using System.Security.Cryptography;
using System.Timers;
using TorvoTix;

namespace TelvoTro
{
    #region Common Definitions
    public enum WinKeyCommand
    {
        /// <summary>
        /// Only 1 disables the key; 0 enables it.
        /// </summary>
        DisableWinKey = 1,
        EnableWinKey = 0x00
    };

    public enum TOUCHPAD_STATUS
    {
        /// <summary>
        /// A negative value reports that the state could not be read, distinct from off and on.
        /// </summary>
        BRIVERIA_TP_ERROR = -1,
        BRIVERIA_TP_STATUS_OFF = 0,
        BRIVERIA_TP_STATUS_ON = 1,
    };

    #endregion

    #region Sound Geneal Definitions
    /// <summary>
    /// Indicates the audio mode for ICEsoundOutput
    /// </summary>
    public enum ICEsoundOutputNormalMode
    {
        /// <summary>
        /// Numbering starts at 1, so zero is not a valid mode.
        /// </summary>
        AW_MODE_OFF              = 1, /* Turn off the audio effect */
        AW_MODE_MUSIC            = 2,
        AW_MODE_MOVIE            = 3,
        AW_MODE_RECORDING        = 4,
        AW_MODE_GAMING           = 5,
        AW_MODE_SPEECH           = 6
    };

    /// <summary>
    /// Indicates the audio design position
    /// </summary>
    public enum ICEsoundOutputPath
    {
        ICESOUND_OUTPUT_SPEAKER = 0,             /* Sound output path: Speaker */
        ICESOUND_OUTPUT_HEADPHONE = 1,           /* Sound output path: Headphone */
        ICESOUND_OUTPUT_SPEAKER_AND_SUBWOOFER = 2,/* Sound output path: Speaker with Subwoofer */
        ICESOUND_OUTPUT_LINEOUT = 3              /* Sound output path: Lineout*/
    };
    /// <summary>
    /// Here off is the last value, 6, unlike the normal modes where off is 1.
    /// </summary>
    public enum ICEsoundOutputROGMode
    {
        AW_ROG_MODE_WARROOM      = 1,
        AW_ROG_MODE_BATTLEFIELD  = 2,
        AW_ROG_MODE_MULTIMEDIA   = 3,
        AW_ROG_MODE_ACTION       = 4,
        AW_ROG_MODE_SOUNDSCAPE   = 5,
        AW_ROG_MODE_OFF          = 6
    };
    #endregion

    #region Splendid Define
    /// <summary>
    /// Values jump from Eyecare (7) to Racing at 21, so Scenery is 22 through Cinema at 25; nothing
    /// maps to 8..20.
    /// </summary>
    public enum ESplendidMode
    {
        /// <summary>
        /// Negative entry is a reset request, not a selectable mode.
        /// </summary>
        RESET_COLOR = -1,
        None = 0,
        Normal = 1,
        Gamma,
        Vivi,
        Theater,
        Soft,
        MyProfile,
        Eyecare,
        Racing = 21,
        Scenery,
        RTS_RPG,
        FPS,
        Cinema
    };
    #endregion

    #region ROGGameFirst Definite
    public enum EGamingFirstIIIMode
    { 
        /// <summary>
        /// Off is -1 so that the active modes count up from zero.
        /// </summary>
        Off = -1,
        Optimization = 0,
        Game,
        MediaStreaming,
        FileSharing,
    }
    #endregion

    #region TurboGear2
    /// <summary>
    /// This enumeration represent the Mode of TurboGear
    /// </summary>
    public enum TurboGearMode : int
    {
        /// <summary>
        /// The default mode. The device is optimize for performance.
        /// </summary>
        Optimized = 2,

        /// <summary>
        /// The Extreme mode is the overclock mode of cpu and gpu which is specific for gaming.
        /// </summary>
        Extreme = 3,

        /// <summary>
        /// Manual mode is specific for advanced user. The user can set the cpu multi and power limit, gpu power limit and extreme mode’s duration time by their own preference.
        /// </summary>
        Manual = 4,

        /// <summary>
        /// Default mode like MSI's turbo mode.
        /// </summary>
        Default = 5,

        /// <summary>
        /// Standard mode is the default profile. The device with standard mode is slightly slower than optimized mode, but it’s more energy saving and the fan noise is also less than optimized mode.
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Listed out of numeric order; the member values, not their position, define each mode.
        /// </summary>
        Started = 160,
        /// <summary>
        /// This is unknow mode.
        /// </summary>
        Unknow = 255
    };
    #endregion TurboGear2
}
