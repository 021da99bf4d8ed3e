/*
 * Shows a warning dialog scaled to the primary screen, with a restart button, when registry checks
 * call for it, and shows it again on request from a second launch. Window_Loaded registers the
 * shared display message, hooks the window procedure and runs DisplayMessage. DisplayMessage reads
 * the registry and either picks one of three dialog layouts or keeps the window hidden.
 * ComputerControlRate sizes and centers the window from the ContentWidth and ContentHeight chosen
 * by InitialDialog, and reruns when display settings change. The restart button sends a numeric
 * custom command to the DorraBex service, starting the service first if needed.
 */
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using ROGDialogResource.Common;
using TelvoTro;
using TelvoTro.ROGRegistry;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using Microsoft.Win32;
using System.ServiceProcess;

namespace TurboGearMessage
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int WM_CLOSE = 0x0010;
        /// <summary>
        /// Set only by the restart path; while it is false, WndProc marks WM_CLOSE handled, so
        /// close requests do not close the window.
        /// </summary>
        private bool CloseRequestedByRestart = false;

        public int g_TurboGearMode = -1;

        private object LockDisplay = new object();
        /// <summary>
        /// Base dialog size before scaling; InitialDialog replaces these with 830 wide by 500, 287
        /// or 400 high, depending on the dialog type.
        /// </summary>
        private double ContentWidth = 5;
        private double ContentHeight = 5;
        public ServiceController service;
        
        public static int DialogType = 0;
        private uint MSG_DISPLAY_MESSAGE_FROM_SERVICE;
        public static string DisplayMessageDefine = "DisplayROGTurboGearRebootMessageWindow";
        
        public MainWindow()
        {
            InitializeComponent();
            SourceInitialized += MainWindow_SourceInitialized;
        }
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Starts hidden so nothing shows until DisplayMessage decides whether a dialog is
            // needed.
            this.Visibility = Visibility.Hidden;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // The handle exists by Loaded, so the message ID and the hook are set up here; App
            // posts this same registered name to this window on a second launch.
            MSG_DISPLAY_MESSAGE_FROM_SERVICE = BriveriaAPIClass.RegistrySpecialWindowMessage(handle, DisplayMessageDefine);
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
            DisplayMessage();
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged_Close;
            ShowInTaskbar = true;
        }

        public void DisplayMessage()
        {
            // The lock serializes calls from Loaded and from the hook, both of which run on the UI
            // thread.
            lock (this.LockDisplay)
            {
                bool tmpIsAuraInstallExist = false;
                ROGRegSetting.IsInstallRuning(ref tmpIsAuraInstallExist);

                // While IsInstallRuning reports true, the dialog stays hidden whatever the reboot
                // value is.
                if (tmpIsAuraInstallExist)
                {
                    Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    DialogType = ROGRegSetting.HaveRebootFlag();

                    // Values 0, 1 and 2 each choose a layout; any other value, such as -1, hides
                    // the window.
                    if (0 <= DialogType && DialogType < 3)
                    {
                        InitialDialog(DialogType);
                        Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
        }
        private void InitialDialog(int DialogType)
        {
            // Layout is applied only while hidden, so a repeat display message for a visible
            // dialog keeps its current size and text.
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                ContentWidth = 830;
                switch (DialogType)
                {
                    case 0:
                        {
                            ContentHeight = 500;
                            // Only type 0 shows this image, and ComputerControlRate sizes it to
                            // 764 by 214 times the scales.
                            RemoveAC.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + @"briveria_rog_ic_powerunplugged.png"));
                            ComputerControlRate(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                            WarningMessage0.Visibility = System.Windows.Visibility.Visible;
                            break;
                        }
                    case 1:
                        {
                            ContentHeight = 287;
                            ComputerControlRate(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                            WarningMessage1.Visibility = System.Windows.Visibility.Visible;
                            break;
                        }
                    case 2:
                        {
                            ContentHeight = 400;
                            ComputerControlRate(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                            WarningMessage2.Visibility = System.Windows.Visibility.Visible;
                            break;
                        }
                }

                ComputerControlRate(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Marking WM_CLOSE handled keeps it from WPF's own handling, so close requests sent to
            // the window do not close it unless the restart button asked for the close.
            if (WM_CLOSE == msg && !CloseRequestedByRestart)
            {
                handled = true;
            }
            else if (msg == MSG_DISPLAY_MESSAGE_FROM_SERVICE)
            {
                // A second launch posts this message, so the registry is read again and the dialog
                // may appear or hide.
                DisplayMessage();
                handled = true;
            }
            return IntPtr.Zero;
        }
        private void SystemEvents_DisplaySettingsChanged_Close(object sender, EventArgs e)
        {
            // Resizes and recenters the window for the new primary screen size without closing it.
            ComputerControlRate(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
        }

        private void RestartButton_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Type 2 sends command 185 and leaves the window open; the other types send 188 and
            // then close the window.
            if (DialogType == 2)
            {
                SendCommandToService(185);
            }
            else
            {
                SendCommandToService(188);

                // Set before Close so that WndProc lets the resulting WM_CLOSE through instead of
                // marking it handled.
                CloseRequestedByRestart = true;
                Close();
            }
        }
        private void ComputerControlRate(double NewWidth, double NewHeight)
        {
            // Zero or NaN screen sizes would produce infinite or NaN scales, so the layout is left
            // unchanged.
            if (double.IsNaN(NewWidth) || (double.IsNaN(NewHeight)) || (0d == NewWidth) || (0d == NewHeight))
            {
                return;
            }
            else
            {
                // Example: a primary screen twice DEFAULT_SCREEN_WIDTH gives WidthScale 2, so the
                // 830 wide dialog becomes 1660 wide.
                ROGBase.WidthScale = NewWidth / ROGBase.DEFAULT_SCREEN_WIDTH;
                ROGBase.HeightScale = NewHeight / ROGBase.DEFAULT_SCREEN_HEIGHT;

                Width = ContentWidth * ROGBase.WidthScale;
                Height = ContentHeight * ROGBase.HeightScale;

                if (DialogType == 0)
                {
                    RemoveAC.Width = 764 * ROGBase.WidthScale;
                    RemoveAC.Height = 214 * ROGBase.HeightScale;
                }

                Thickness margin = new Thickness();
                margin.Right = 50 * ROGBase.WidthScale;
                margin.Bottom = 50 * ROGBase.HeightScale;

                RestartButton.Margin = margin;

                BottonRect.Width = Width;
                BottonRect.Height = 25 * ROGBase.HeightScale;

                margin.Right = margin.Bottom = 0;
                margin.Left = 25 * ROGBase.WidthScale;
                margin.Top = 25 * ROGBase.HeightScale;

                WarningMessage.Margin = margin;

                WarningMessage0.LineHeight = 40 * ROGBase.WidthScale;
                WarningMessage0.FontSize = 24 * ROGBase.WidthScale;
                WarningMessage.Width = Width - 100 * ROGBase.WidthScale;

                // Centers the window: with a 1920 wide screen and a 1660 wide window, Left is
                // (1920 - 1660) * 0.5 = 130.
                Left = (SystemParameters.PrimaryScreenWidth - Width) * 0.5;
                Top = (SystemParameters.PrimaryScreenHeight - Height) * 0.5;

                // Lets other controls subscribed to the shared size event re-read the updated
                // scales.
                if (null != ROGBase.ROGControlSizeChangeEvent)
                    ROGBase.ROGControlSizeChangeEvent();
            }
        }
        
        private bool SendCommandToService(int command)
        {
            bool succeeded = false;
            try
            {
                using (ServiceController service = new ServiceController("DorraBex"))
                {
                    // A stopped or stopping service is started first so the command can be
                    // delivered.
                    if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
                    {
                        service.Start();
                    }

                    // WaitForStatus throws a TimeoutException if the service has not reached
                    // Running after 10 seconds; the catch turns that into false.
                    service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                    succeeded = service.Status == ServiceControllerStatus.Running;

                    if (succeeded)
                    {
                        // The integer goes to the service as a custom control command; Windows
                        // custom service control codes lie in 128 to 255, and 185 and 188 both
                        // fall within that range.
                        service.ExecuteCommand(command);
                    }
                }
            }
            catch (Exception)
            {
                succeeded = false;
            }
            return succeeded;
        }
    }
}
