using System.Linq;
using System.ServiceProcess;
using Installer;
using Xunit;

public class InstallerTests
{
    [Fact]
    public void InstallerRegistersTheDorraBexServiceAsLocalSystem()
    {
        var installer = new Installer1();
        var service = installer.Installers.OfType<ServiceInstaller>().Single();
        Assert.Equal("DorraBex", service.ServiceName);
        Assert.Equal(ServiceAccount.LocalSystem, installer.Installers.OfType<ServiceProcessInstaller>().Single().Account);
    }
}
