using System.Windows;
using System.Windows.Interop;
using TelvoTro;
using TelvoTro.ROGRegistry;

namespace ROGGCAndroidService
{
    public partial class App : Application
    {
        /// <summary>
        /// MainWindow is made and never shown: its constructor attaches it to the desktop UI and
        /// does the work. Without the desktop UI it closes itself before it has a handle. The phone
        /// is sent TurboGear and eco status when the service recorded a TurboGear mode and an eco
        /// status on this machine.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (ROGRegSetting.GetSupportTurboGearMode() > 0)
                AppList.SUPPORT_APPLICATION_LIST |= AppList.TurboGear;
            if (ROGRegSetting.HasECOModeStatus())
                AppList.SUPPORT_APPLICATION_LIST |= AppList.ECOMode;
            MainWindow = new MainWindow();
            if (new WindowInteropHelper(MainWindow).Handle == System.IntPtr.Zero)
                Shutdown();
        }
    }
}
