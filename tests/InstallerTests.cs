/*
 * Checks that Installer1 registers one LocalSystem service named DorraBex, and that Install
 * changes the assemblypath parameter from the installer's DLL to DorraBex.exe in the same folder.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Installer;
using Xunit;

public class InstallerTests
{
    [Fact]
    public void InstallerRegistersDorraBexExeBesideItAsTheServiceDorraBex()
    {
        var installer = new Installer1();
        var service = installer.Installers.OfType<ServiceInstaller>().Single();
        Assert.Equal("DorraBex", service.ServiceName);
        Assert.Equal(ServiceAccount.LocalSystem, installer.Installers.OfType<ServiceProcessInstaller>().Single().Account);

        // installutil names the installer's own assembly; the service's image is DorraBex.exe beside it.
        installer.Context = new InstallContext();
        installer.Context.Parameters["assemblypath"] = Path.Combine("opt", "DorraBex", "Installer.dll");
        // Given opt/DorraBex/Installer.dll as assemblypath, Install is expected to leave
        // opt/DorraBex/DorraBex.exe; the empty Hashtable is the saved state it is handed.
        installer.Install(new Hashtable());
        Assert.Equal(Path.Combine("opt", "DorraBex", "DorraBex.exe"), installer.Context.Parameters["assemblypath"]);
    }
}
