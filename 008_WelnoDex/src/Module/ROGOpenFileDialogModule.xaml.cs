/*
 * Wraps a Windows open-file dialog in a scalable button that holds one executable path. When no
 * existing file is held, releasing the left mouse button opens the dialog; when one is held, the
 * same release clears it. CheckedFilePath decides whether the current path names an existing file,
 * and it sets the shared IsExistPath flag, the shown name and the button icon. The Normal, Hover
 * and Press methods read that flag to choose folder or trash-bin images. Path changes from the
 * setter, the property callback, Loaded and the dialog all end in CheckedFilePath, and
 * ROGControlEvent listeners receive the Tag with the chosen path, or an empty string after
 * clearing.
 */
using Microsoft.Win32;
using WelnoDex.Common;
using TelvoTro.ELVAVELFreeUpMemory;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    /// <summary>
    /// ROGOpenFileDialogModule.xaml 的互動邏輯
    /// </summary>
    public partial class ROGOpenFileDialogModule : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Backing delegate for ROGControlEvent. The explicit add/remove accessors combine handlers
        /// into it, and the control invokes it directly after a null check because it stays null
        /// until a handler is added.
        /// </summary>
        ROGControlEventHandler ROGControlNotifyCallback;
        public event ROGControlEventHandler ROGControlEvent
        {
            add
            {
                this.ROGControlNotifyCallback += value;
            }
            remove
            {
                this.ROGControlNotifyCallback -= value;
            }
        }

        /// <summary>
        /// The default is an empty string, so a fresh control shows no name and the folder icon.
        /// Values from XAML or a binding go straight to SetValue, so the callback below routes them
        /// through the CLR setter, which refreshes the display.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
         "FilePath", typeof(string), typeof(ROGOpenFileDialogModule),
         new PropertyMetadata(string.Empty, new PropertyChangedCallback(FilePathChangedEvent)));
        private static void FilePathChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGOpenFileDialogModule component = dependencyObject as ROGOpenFileDialogModule;
            // A null new value is skipped, so setting the property to null leaves the previous
            // name and icon on screen. Assigning back through the setter repeats SetValue with an
            // equal value, which WPF does not report as another change, so this does not recurse.
            if (component != null && args.NewValue != null)
            {
                component.FilePath = args.NewValue.ToString();
            }
        }

        public string FilePath
        {
            get
            {
                return (string)GetValue(FilePathProperty);
            }
            set
            {
                SetValue(FilePathProperty, value);

                // The out value is not read here; the call is made for its effects on IsExistPath,
                // the name text and the icon.
                bool RequiredAdmin = false;
                CheckedFilePath(value, out RequiredAdmin);
            }
        }

        /// <summary>
        /// True only after CheckedFilePath found an existing file. It decides whether a click
        /// clears the path or opens the dialog, and which icon set the status methods use.
        /// </summary>
        bool IsExistPath;

        public ROGOpenFileDialogModule()
        {
            InitializeComponent();
        }
        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // The check is re-run on load so the flag and icon match a path assigned before the
            // control was shown. NormalStatus must come after it because it reads IsExistPath.
            bool RequiredAdmin = false;
            CheckedFilePath(FilePath, out RequiredAdmin);

            NormalStatus();
            ROGComponent_ChangeSize();
            // Subscribed on each Loaded and removed on Unloaded, so a control taken out of the
            // tree stops receiving the shared resize event.
            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;

            this.MouseLeftButtonDown += ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp += ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter += ROGComponent_MouseEnter;
            this.MouseLeave += ROGComponent_MouseLeave;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonDown -= ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter -= ROGComponent_MouseEnter;
            this.MouseLeave -= ROGComponent_MouseLeave;
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;
        }

        private void ROGComponent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.NormalStatus();
        }
        private void ROGComponent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.HoverStatus();
        }
        private void ROGComponent_MouseLeftButtonStatus(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Both press and release of the left button arrive here. A press only shows the
            // pressed images, and the action runs on release.
            if (e.ButtonState == MouseButtonState.Released)
            {
                if (IsExistPath == true)
                {
                    // The flag is cleared first and then FilePath, whose setter re-checks the
                    // empty path and switches back to the folder icon. Listeners get an empty
                    // string to mean no file.
                    IsExistPath = false;
                    FileNameText.DisplayText = string.Empty;
                    FilePath = string.Empty;

                    if (ROGControlNotifyCallback != null)
                    {
                        ROGControlNotifyCallback(this.Tag, string.Empty);
                    }

                }
                else
                {
                    OpeFileDialog();
                }

                // After either action the normal images are restored, not the hover ones, even if
                // the pointer is still over the control.
                this.NormalStatus();
            }
            else
            {
                this.PressStatus();
            }
        }

        public void ROGComponent_ChangeSize()
        {
            // Design sizes are multiplied by the shared scale factors; with HeightScale 1.5 the
            // control becomes 54 × 1.5 = 81 high.
            this.Height = 54 * ROGBase.HeightScale;
            this.Width = 275 * ROGBase.WidthScale;

            FrameImage.Width = 52 * ROGBase.WidthScale;
            FrameImage.Height = 50 * ROGBase.HeightScale;

            OpenFileButton.Width = 40 * ROGBase.WidthScale;
            OpenFileButton.Height = 40 * ROGBase.HeightScale;
        }
        private void NormalStatus()
        {
            // Index 0 is the normal image, 1 is hover or press, and the frame alone has a 2 for
            // press.
            FrameImage.Background = ROGOpenFileButtonImage.FrameImage[0];
            if (IsExistPath == true)
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.DeleteImage[0];
            }
            else
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.FileImage[0];
            }
        }
        private void PressStatus()
        {
            FrameImage.Background = ROGOpenFileButtonImage.FrameImage[2];
            if (IsExistPath == true)
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.DeleteImage[1];
            }
            else
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.FileImage[1];
            }          
        }
        private void HoverStatus()
        {
            FrameImage.Background = ROGOpenFileButtonImage.FrameImage[1];
            if (IsExistPath == true)
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.DeleteImage[1];
            }
            else
            {
                OpenFileButton.Source = ROGOpenFileButtonImage.FileImage[1];
            }              
        }

        private void OpeFileDialog()
        {
            bool RequiredAdmin = false;

            // Create OpenFileDialog
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set title, initial directory and filter for file extension
            dlg.Title = "Select Launch Application";
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86);
            // The filter lists only names ending in .exe; the text before the bar is just the
            // label the dialog shows.
            dlg.Filter = "exe files (*.*)|*.exe";

            // Display OpenFileDialog by calling ShowDialog method
            bool? result = dlg.ShowDialog();

            // Check the selected file and notify listeners
            if (result == true)
            {
                // The chosen name is stored in FilePath only when it names an existing file, but
                // listeners are notified with the dialog's file name in either case.
                CheckedFilePath(dlg.FileName, out RequiredAdmin);

                if (IsExistPath == true)
                {
                    this.FilePath = dlg.FileName;
                }

                if (ROGControlNotifyCallback != null)
                {
                    ROGControlNotifyCallback(this.Tag, dlg.FileName);
                }
            }
        }
        /// <summary>
        /// An empty, null or missing path clears the name and shows the folder icon. An existing
        /// file shows its name without extension and the trash-bin icon. RequiredAdmin stays false
        /// unless the file exists, and is then taken from GamingCenterHelper for the current
        /// FilePath.
        /// </summary>
        private void CheckedFilePath(string SelectFilePath,out bool RequiredAdmin)
        {
            string fileName = string.Empty;
            RequiredAdmin = false;
            if (!string.IsNullOrEmpty(SelectFilePath))
            {
                var fileInfo = new FileInfo(SelectFilePath);
                if (fileInfo.Exists)
                {
                    fileName = fileInfo.Name;
                    RequiredAdmin = GamingCenterHelper.RequiredAdministrator(this.FilePath);
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
                FileNameText.DisplayText = string.Empty;
                IsExistPath = false;
                OpenFileButton.Source = ROGOpenFileButtonImage.FileImage[0];
            }
            else
            {
                IsExistPath = true;
                // Only the text after the last dot is cut. For example, "game.setup.exe" gives
                // index 10 and the text "game.setup", while a name with no dot is shown whole.
                int extensionIndex = fileName.LastIndexOf('.');
                FileNameText.DisplayText = extensionIndex >= 0 ? fileName.Substring(0, extensionIndex) : fileName;//不顯示副檔名
                OpenFileButton.Source = ROGOpenFileButtonImage.DeleteImage[0];
            }
        }

        /// <summary>
        /// Shared by all instances. The static constructor loads each image once, on first use of
        /// any member, from ROGBase.UsedUIResourcePath, so that path must already be set when a
        /// control first draws.
        /// </summary>
        private static class ROGOpenFileButtonImage
        {
            public static System.Windows.Media.Imaging.BitmapImage[] DeleteImage = new System.Windows.Media.Imaging.BitmapImage[2];
            public static System.Windows.Media.Imaging.BitmapImage[] FileImage = new System.Windows.Media.Imaging.BitmapImage[2];

            public static System.Windows.Media.ImageBrush[] FrameImage = new System.Windows.Media.ImageBrush[3];

            static ROGOpenFileButtonImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {
                FrameImage[0] = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_settings_normal.png")));
                FrameImage[1] = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_settings_hover.png")));
                FrameImage[2] = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_settings_press.png")));
                DeleteImage[0] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath +"briveria_rog_ic_trashbin_normal.png"));
                DeleteImage[1] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_trashbin_hover.png"));
                FileImage[0] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_folder_normal.png"));
                FileImage[1] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_folder_hover.png"));
            }
        }
    }
}
