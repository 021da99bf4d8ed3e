/*
 * Runs an uninstall sequence from the static constructor of the WPF application class, before any
 * window is created, and then ends the process. A named mutex lets only the process that created
 * it go on, and any later one exits at once. It starts two Windows services, sets a status flag,
 * then reads bit flags from the command line. One flag takes the CPU-vendor package path;
 * otherwise an MSI product is removed through MSIControlHelper and cleanup follows once the
 * product is absent.
 */
using System;
using System.Security.Principal;
using System.Windows;
using BriveriaWin32API.MSIControlLibrary;
using Microsoft.Win32;
using RegistryView = Microsoft.Win32.RegistryView;

namespace Uninstall
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static bool g_ServiceFlagShow;

        /// <summary>
        /// Appends subDirectory to the folder of the process's first loaded module and creates that
        /// folder if it is missing; any failure in these steps returns null instead of throwing.
        /// </summary>
        protected static string GetExePath(string subDirectory)
        {
            var exePath = (string)null;

            try
            {
                string startupPath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().Modules[0].FileName) + subDirectory;

                if (!System.IO.Directory.Exists(startupPath))
                {
                    System.IO.Directory.CreateDirectory(startupPath);
                }

                exePath = startupPath;
            }
            catch (Exception e)
            {

            }

            return exePath;
        }

        //A global mutex is created to make sure only one single application process exsits
        private static readonly bool createdNew_;
        /// <summary>
        /// Static field initializers run before the static constructor, so createdNew_ is already
        /// set there; it is true only when this process created the named mutex.
        /// </summary>
        private static System.Threading.Mutex _mutex = new System.Threading.Mutex(false, @"{ADC27F25-D1B7-41C8-8B59-6952F14821A3}", out createdNew_);

        static App()
        {
            // Waits until no other process holds the mutex and releases it right away; createdNew_
            // alone decides whether this instance continues.
            _mutex.WaitOne();
            string programData1 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BRIVERIA\ValraRen";
            if (!createdNew_)
            {
                _mutex.ReleaseMutex();
                Environment.Exit(26505);
                return;
            }
            _mutex.ReleaseMutex();

            MSIControlHelper.StartWindowsService("XTU3SERVICE");
            MSIControlHelper.StartWindowsService("DorraBex");
            MSIControlHelper.SetROGGCStatusFlag(2);
            string startupPath1 = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + @"\";
            uint CommandLineParameter = MSIControlHelper.RetreiveCommandLine();

            int ret = MSIControlHelper.CPUVendor();

            // Bit test: the branch runs only when every bit of the flag is set in the parsed
            // command-line value.
            if ((CommandLineParameter & MSIControlHelper.NON_ROG_GAMINCENTER_CENTER) ==
                MSIControlHelper.NON_ROG_GAMINCENTER_CENTER)
            {
                if (ret == 0)
                {
                    MSIControlHelper.StopWindowsService("XTU3SERVICE");
                }
                MSIControlHelper.UninstallCPUVendorPackageProcess(CommandLineParameter);
            }
            else
            {
                // Default msiexec options give a reduced UI; with the QUIET bit set, "/qn" shows
                // no UI instead, and both suppress a reboot.
                string CommandLineOption = "/qr /norestart";

                if ((CommandLineParameter & MSIControlHelper.QUIET) == MSIControlHelper.QUIET)
                {
                    CommandLineOption = "/qn /norestart";
                }

                bool firstCond = MSIControlHelper.MSIIsExist("{CC182DBF-FC67-4F79-9930-6A2682E60BDD}", RegistryView.Registry64);
                if (firstCond)
                {
                    MSIControlHelper.UninstallMSI("{CC182DBF-FC67-4F79-9930-6A2682E60BDD}",
                        CommandLineOption, true);
                }

                // Presence is checked again after the uninstall attempt, so cleanup runs when the
                // product is gone or never existed, but is skipped when removal left it installed.
                bool secondCond = MSIControlHelper.MSIIsExist("{CC182DBF-FC67-4F79-9930-6A2682E60BDD}",
                    RegistryView.Registry64);
                if (!secondCond)
                {
                    MSIControlHelper.DeleteROGPowerScheme();
                    MSIControlHelper.UninstallCPUVendorPackageProcess(CommandLineParameter);
                    MSIControlHelper.RemoveInstallPackageInformation(RegistryView.Registry64,
                        "{CC182DBF-FC67-4F79-9930-6A2682E60BDD}");
                }
            }
            
            // Pauses two seconds, then ends the process with a fixed exit code.
            System.Threading.Thread.Sleep(2000);
            Environment.Exit(26505);
            BriveriaWin32API.Logger.log_info("End -  ", "App", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
    }
}
