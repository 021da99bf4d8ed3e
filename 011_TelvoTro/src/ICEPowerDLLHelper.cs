/*
 * Reads and sets an audio output mode through relay helpers, not a loaded library. The getter
 * casts a cached mode from RelayCommandNotifyHelper, and the setter sends the mode number as text
 * for the AudioWizard profile. Installation is judged only by the executable existing under
 * Program Files (x86).
 */
using BriveriaWin32API;
using PriveTo;
using System;
using System.IO;

namespace TelvoTro
{
    public class ICEPowerDLLHelper
    {
        public static string g_InstalledPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\ICEpower\AudioWizard\AudioWizard.exe";

        public delegate void RegistryChangeNotifyHandle(int SoundMode);

        #region - Property -
        private IntPtr g_RootRegKey = IntPtr.Zero;
        private IntPtr g_ICEPowerDllHandle = IntPtr.Zero;
        #endregion

        #region - Function -

        public ICEPowerDLLHelper()
        {
        }

        ~ICEPowerDLLHelper()
        {
            Close();
        }

        public bool Initializtion()
        {
            return true;
        }

        public ICEsoundOutputROGMode GetOutputROGMode()
        {
            return (ICEsoundOutputROGMode)RelayCommandNotifyHelper.AudioWizardMode;
        }

        public bool SetOutputMode( ICEsoundOutputROGMode SetROGMode)
        {
            return RelayCommandHelper.SetApplyProfile(ProfileTypeEnum.AudioWizard, ((int)SetROGMode).ToString());
        }

        public static bool IsInstalled()
        {
            return File.Exists(g_InstalledPath);
        }

        public void Close()
        {
            // Only clears the handle field; nothing is freed here.
            g_ICEPowerDllHandle = IntPtr.Zero;
        }
        #endregion
    }
}
