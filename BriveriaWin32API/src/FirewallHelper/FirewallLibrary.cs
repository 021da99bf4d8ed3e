using System;
using System.Diagnostics;

namespace BriveriaWin32API.FirewallHelper
{
    /// <summary>Windows Firewall rules for an application, for all users and profiles, through netsh.</summary>
    public static class FirewallLibrary
    {
        public static bool AddAuthorizeApplicationForAllUser(string name, string path)
        {
            return Netsh(string.Format("advfirewall firewall add rule name=\"{0}\" dir=in action=allow program=\"{1}\" enable=yes profile=any", name, path));
        }

        public static void RemoveAuthorizeApplicationForAllUser(string name)
        {
            Netsh(string.Format("advfirewall firewall delete rule name=\"{0}\"", name));
        }

        private static bool Netsh(string arguments)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("netsh", arguments) { UseShellExecute = false, CreateNoWindow = true };
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                Logger.log_error(ex.ToString(), "FirewallLibrary", "Netsh");
                return false;
            }
        }
    }
}
