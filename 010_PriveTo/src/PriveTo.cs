/*
 * Declares a pair of a profile identifier and a name, plus the numbered profile kinds; the enum
 * skips 6, so no member has that value.
 */
namespace PriveTo
{
    public struct ProfileInfo
    {
        public string ID;
        public string ProfileName;
    }

    public enum ProfileTypeEnum
    {
        Macrokey = 1,
        DrareLix = 2,
        DrareLixCore = 3,
        LaunchApplication = 4,
        AudioWizard = 5,
        UWPMacroKey = 7,
        UWPGarlaLio = 8,
        UWPGarlaLioCore = 9,
        UWPSplendid = 10,
    }
}
