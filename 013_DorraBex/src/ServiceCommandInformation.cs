using DorraBex.Helpers;

namespace DorraBex
{
    /// <summary>
    /// Service controls and power events as Windows sends them (SERVICE_CONTROL_*, PBT_*).
    /// </summary>
    public enum ROGCommandInformation
    {
        ServiceControlStop = 0x01,
        ServicePause = 0x02,
        ServiceContinue = 0x03,
        ServiceControlShutdown = 0x05,
        ServiceControlDeviceEvent = 0x0B,
        ServiceHardwareProfileChage = 0x0C,
        ServicePowerEvent = 0x0D,
        ServiceUserCommand = 0x80,
        ServiceUserPredCommand = 0xFF,
        ServicePowerResumeCritical = 0x06,
        ServicePowerResumeSuspend = 0x07,
        ServicePowerResume = 0x12,
        ServicePowerChanged = 0x8013
    }

    /// <summary>
    /// Event type of SERVICE_CONTROL_HARDWAREPROFILECHANGE (DBT_CONFIGCHANGED).
    /// </summary>
    public enum ROGHardwareChange
    {
        HardwareConfigChanged = 0x18
    }

    /// <summary>
    /// Custom commands (128–255). The mode commands are the OverClockCommand bytes: the command names
    /// and the modes they select are crossed (the Idea command selects Standard). Commands with no
    /// byte there, which nothing in the tree sends, take free codes from 0xC0.
    /// </summary>
    public enum ROGDeviceActiveInformation
    {
        ROGTurboGearIdea = OverClockCommand.STANDARD,
        ROGTurboGearStnadard = OverClockCommand.OPTIMUM,
        ROGTurboGearOptimized = OverClockCommand.EXTREME,
        ROGTurboGearMoodeManual = OverClockCommand.MANUMAL,
        RunningMode = OverClockCommand.STANDARDWITHOUTREBOOT,
        ROGTurboGearStnadardWithoutRestart = OverClockCommand.OPTIMUMWITHOUTREBOOT,
        ROGTurboGearOptimizedWithoutRestart = OverClockCommand.EXTREMEWITHOUTTREBOOT,
        ROGTurboGearMoodeManualWithoutRestart = OverClockCommand.MANUMALWITHOUTTREBOOT,
        EnableGPUOC = OverClockCommand.ENABLEGPUOC,
        GPUDataForGPUOCDriver = OverClockCommand.SingleGPUOC,
        ROGDockDeviceArrival = 0xC0,
        IDEAGeneralControlRequired = 0xC1,
        ROGTurboGearOptimizedWithoutMessage = 0xC2
    }

    public enum PowerBroadcastStatusInformation
    {
        // ONLYRESTART: restarts the system to finish a tuning change.
        PowerBroadcastResumptionFromSleepFinished = OverClockCommand.ONLYRESTART,
        PowerBroadcastFinished = 0xC3,
        PowerBroadcastEnterOrExitAcDc = 0xC4
    }

    public enum CharmRequiredInformation
    {
        CharmAuthorizeAndroidServiceToFirewall = OverClockCommand.AddFirewall,
        // RESTARTTODEFAULT: switches to Standard, the default profile, and restarts.
        CharmTurboGearModeIdea = OverClockCommand.RESTARTTODEFAULT,
        CharmTurboGearModeManual = 0xC5
    }
}
