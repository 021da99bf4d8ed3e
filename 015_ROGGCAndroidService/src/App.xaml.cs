using System.Windows;
using System.Windows.Interop;

namespace ROGGCAndroidService
{
    public partial class App : Application
    {
        /// <summary>
        /// MainWindow is made and never shown: its constructor attaches it to the desktop UI and
        /// does the work. Without the desktop UI it closes itself before it has a handle.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new MainWindow();
            if (new WindowInteropHelper(MainWindow).Handle == System.IntPtr.Zero)
                Shutdown();
        }
    }
}
