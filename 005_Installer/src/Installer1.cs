/*
 * Registers a Windows service through the installer framework. Install points the assembly path at
 * the service executable beside this assembly, so the process and service installers added in
 * InitializeComponent register that executable as an automatic LocalSystem service. Uninstall
 * refuses to proceed while a given MSI product is registered. Otherwise it removes the service and
 * then retries deleting a shared application-data folder. CanRunInstall reads a reboot-scoped
 * registry flag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.ServiceProcess;
using BriveriaWin32API.MSIControlLibrary;
namespace Installer
{
	[RunInstaller(true)]
    public class Installer1 : System.Configuration.Install.Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;
        string g_strSetupFlag = @"SOFTWARE\BRIVERIA\ROG Gaming Center\Installer";
        public Installer1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only when the Status value under the setup-flag key, in the 32-bit view of
        /// HKLM, equals 1.
        /// </summary>
        bool CanRunInstall()
        {
            bool bStatus = false;
            // Open the HKEY_LOCAL_MACHINE registry hive.
            RegistryKey regLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

            if (regLocalMachine != null)
            {
                // Open or create the setup flag subkey.
                RegistryKey subkey = regLocalMachine.CreateSubKey(g_strSetupFlag, RegistryKeyPermissionCheck.Default, RegistryOptions.Volatile);

                if (subkey != null)
                {
                    // A missing Status value yields the default 0, so the method returns false.
                    object value = subkey.GetValue("Status", 0);

                    if (value != null)
                    {
                        bStatus = ((int)value == 1);
                    }
                    subkey.Close();
                }
                regLocalMachine.Close();
            }

            return bStatus;
        }
        public static bool MSIIsExist(string ProcudeCode)
        {
            // The product is looked up in the 64-bit registry view, whatever the bitness of this
            // process.
            return MSIControlHelper.MSIIsExist(ProcudeCode, RegistryView.Registry64);
        }
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Install(IDictionary stateSaver)
        {
            // installutil runs on this assembly; the service it registers is DorraBex.exe beside it.
            Context.Parameters["assemblypath"] = Path.Combine(Path.GetDirectoryName(Context.Parameters["assemblypath"]), "DorraBex.exe");
            // The base installers read assemblypath during this call, so it must run after the
            // path is rewritten above.
            base.Install(stateSaver);
        }
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        public static bool StopXTUService()
        {
            return MSIControlHelper.StopWindowsService("XTU3SERVICE");
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public override void Uninstall(IDictionary savedState)
        {

            // Throwing here aborts the uninstall before base.Uninstall runs, so the service stays
            // registered.
            if (MSIIsExist("{CC182DBF-FC67-4F79-9930-6A2682E60BDD}"))
            {
                throw new Exception("Please, first uninstall ROG Gaming Center");
            }
            base.Uninstall(savedState);

            // Delete folder C:\ProgramData\BRIVERIA\ValraRen
            int nIndex = 0;
            // The loop allows at most two failed attempts. On the first failure nIndex becomes 1,
            // the thread waits one second and retries. A second failure makes nIndex 2, and the
            // loop ends with the folder left in place.
            while (nIndex < 2)
            {
                try
                {
                    string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + @"BRIVERIA\ValraRen";

                    if ( Directory.Exists(strFolder))
                    {
                        Directory.Delete(strFolder, true);
                    }
                }
                catch (Exception e)
                {
                    nIndex++;
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                // A successful attempt, or a folder that is already absent, leaves the loop at
                // once.
                break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            // The service runs as LocalSystem: it tunes the hardware and controls other services.
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceInstaller1.ServiceName = "DorraBex";
            this.serviceInstaller1.StartType = ServiceStartMode.Automatic;
            this.Installers.AddRange(new System.Configuration.Install.Installer[] { this.serviceProcessInstaller1, this.serviceInstaller1 });
        }
    }
  
}
