namespace BriveriaWin32API.Service
{
    /// <summary>Exit codes of the suite's processes.</summary>
    public enum ProcessErrorCode
    {
        ErrorGamingCenterService_ServiceWasStarted = 1,
        ErrorGamingCenterService_InvalidCommandLine = 2
    }
}
