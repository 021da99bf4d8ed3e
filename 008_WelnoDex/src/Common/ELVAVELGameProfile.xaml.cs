/*
 * Shows a selectable profile tile: an icon and name over a background brush, with the checked
 * state held by a RadioButton (ProfileSelect). IsSelected, DisplayText and ProfileIconPath are
 * dependency properties whose change callbacks pass new values through the CLR setters, so the
 * setters' side effects run for bindings as well as for code. Those side effects wait for Loaded,
 * which applies the stored state. Mouse and check changes pick one of four brushes from the nested
 * ELVAVELGameProfileImage cache. A press checks the tile and raises ELVAVELControlEvent; icons
 * load from a pack URI or from a file read fully into memory.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELGameProfile.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELGameProfile : UserControl
    {
        /// <summary>
        /// 儲存ImageBrush的集合
        /// </summary>
        public static class ELVAVELGameProfileImage
        {
            /// <summary>
            /// Shared by every tile. Indexes 0 to 3 are used for unchecked, hover or checked,
            /// release and disabled states.
            /// </summary>
            public static ImageBrush[] BackgroundImage;

            /// <summary>
            /// Runs once, on first use of the class. If a file cannot be loaded, the exception
            /// surfaces as a TypeInitializationException on that access and every later one.
            /// </summary>
            static ELVAVELGameProfileImage()
            {
                BackgroundImage = new ImageBrush[4];
                LoadUILibrary();
            }
            /// <summary>
            /// 傳入指定的路徑讀取ImageBrush
            /// </summary>
            private static void LoadUILibrary()
            {
                // Each file name is appended directly to UsedUIResourcePath, so the joined string
                // must form an absolute URI for the Uri constructor to accept it.
                BackgroundImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_profile_normal.png")));
                BackgroundImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_profile_hover.png")));
                BackgroundImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_profile_press.png")));
                BackgroundImage[3] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_profile_disable.png")));
            }
        }
        /// <summary>
        /// 回報ROGControl事件操作
        /// </summary>
        private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;

        public event ELVAVELControlEventHandler ELVAVELControlEvent
        {
            add => ELVAVELControlNotifyCallback += value;
            remove => ELVAVELControlNotifyCallback -= value;
        }       
        /// <summary>
        /// 顯示文字屬性鍵值
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register(
           "DisplayText",
           typeof(string),
           typeof(ELVAVELGameProfile),
           new PropertyMetadata(string.Empty, new PropertyChangedCallback(DisplayTextChangedEvent)));

        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELGameProfile;

            // Passes the value into the CLR setter, which stores the same value again. WPF treats
            // that as no change, so the callback does not loop.
            if (control != null && args.NewValue != null)
            {
                control.DisplayText = args.NewValue.ToString();
            }
        }
        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }

        }
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
           "IsSelected",
             typeof(bool),
             typeof(ELVAVELGameProfile),
             new PropertyMetadata(false, new PropertyChangedCallback(IsSelectedChangedEvent)));


        private static void IsSelectedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELGameProfile;

            if (control != null && args.NewValue != null)
            {
                control.IsSelected = (bool)args.NewValue;
            }
        }
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            // Keeps ProfileSelect in step only after load; before that, ELVAVELComponent_Loaded
            // copies the stored value into it.
            set
            {
                SetValue(IsSelectedProperty, value);
                if (IsLoaded == true)
                {
                    ProfileSelect.IsChecked = value;
                }
            }
        }
        public static readonly DependencyProperty ProfileIconPathProperty = DependencyProperty.Register(
           "ProfileIconPath",
           typeof(string),
           typeof(ELVAVELGameProfile),
           new PropertyMetadata(string.Empty, new PropertyChangedCallback(ProfileIconChangedEvent)));

        private static void ProfileIconChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELGameProfile;

            if (control != null && args.NewValue != null)
            {
                control.ProfileIconPath = (string)args.NewValue;
            }
        }


        public string ProfileIconPath
        {
            get { return (string)GetValue(ProfileIconPathProperty); }
            set
            {
                SetValue(ProfileIconPathProperty, value);

                // Before Loaded, or for an empty path, nothing is loaded here.
                // ELVAVELComponent_Loaded loads the icon from the stored path.
                if ((IsLoaded == true) && string.IsNullOrEmpty(value) == false)
                {
                    ProfileIcon.Source = DispatchLoadBitmap(ProfileIconPath);
                }
            }

        }

        public ELVAVELGameProfile()
        {
            this.InitializeComponent();
        }
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // The checked state is copied before ButtonStatus reads it, and before
            // Checked/Unchecked are hooked, so this copy does not call Chanage_Status.
            ProfileSelect.IsChecked = IsSelected;
            ButtonStatus();
            ELVAVELComponent_ChangeSize();
            this.MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter += ELVAVELComponent_MouseEnter;
            this.MouseLeave += ELVAVELComponent_MouseLeave;
            this.IsEnabledChanged += ELVAVELGameProfile_IsEnabledChanged;
            ProfileSelect.Checked += Chanage_Status;
            ProfileSelect.Unchecked += Chanage_Status;
            ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
            // Loads the icon last, from whatever path was stored. An empty path yields null, which
            // clears the image.
            ProfileIcon.Source = DispatchLoadBitmap(ProfileIconPath);      
        }
        private  void ELVAVELGameProfile_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var check = (bool)e.NewValue;
            // Enabled restores the checked or unchecked brush. Disabled shows brush 3 and dims the
            // icon to 70 % opacity.
            if (IsEnabled)
            {
                ButtonStatus();
                ProfileIcon.Opacity = 1.0;
            }
            else
            {
                Background = ELVAVELGameProfileImage.BackgroundImage[3];              
                ProfileIcon.Opacity = 0.7;
            }
        }
        /// <summary>
        /// Removes the handlers attached in Loaded, so a reload does not stack them.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
            this.MouseLeftButtonUp -= ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter -= ELVAVELComponent_MouseEnter;
            this.MouseLeave -= ELVAVELComponent_MouseLeave;
            this.IsEnabledChanged -= ELVAVELGameProfile_IsEnabledChanged;
            ProfileSelect.Checked -= Chanage_Status;
            ProfileSelect.Unchecked -= Chanage_Status;
        }
        /// <summary>
        /// Shared by Checked and Unchecked, and it relies on the sender being a RadioButton.
        /// Writing IsSelected sets IsChecked back to the value it already has, so no further event
        /// is raised.
        /// </summary>
        private void Chanage_Status(object sender, RoutedEventArgs e)
        {
            var cb = sender as RadioButton;
            var check = cb.IsChecked == true;
            IsSelected = check;
            ButtonStatus();           
        }
        /// <summary>
        /// 判斷是傳入檔案完整路徑
        /// </summary>
        /// <param name="ImagePath">圖檔完整路徑</param>
        private BitmapImage DispatchLoadBitmap(string ImagePath)
        {
            try
            {
                // Anything without the pack prefix is treated as a file path. An empty string also
                // lands here and gives null.
                if (ImagePath.IndexOf("pack://application:") == -1)
                {
                    return LoadImageWithoutLocked(ImagePath);
                }
                else
                {
                    // Pack URIs go straight to BitmapImage, which resolves them itself.
                    return new BitmapImage(new Uri(ImagePath));
                }

            }
            catch (Exception )
            {                    
                // Any failure, including a null path or a missing file, yields null, so the icon
                // is left empty.
                return null;
            }
        }

        /// <summary>
        /// 只讀取檔案讓FileStream及文件鎖定解開，可以讓圖檔在開啟時替換不會有問題
        /// </summary>
        private BitmapImage LoadImageWithoutLocked(string ImagePath)
        {
            BitmapImage result = null;
            if (string.IsNullOrEmpty(ImagePath) == false)
            {
                BitmapImage bitmapImage = new BitmapImage();
                using (FileStream fileStream = File.OpenRead(ImagePath))
                {
                    bitmapImage.BeginInit();
                    // OnLoad makes EndInit decode the whole stream before the using block closes
                    // it. The file is therefore not held open afterwards and can be replaced while
                    // the tile is shown.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();
                }

                result = bitmapImage;
            }

            return result;
        }
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStatus();
        }
        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = ELVAVELGameProfileImage.BackgroundImage[1];

        }
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // On press, the tile checks itself if needed, which raises Checked and sets
            // IsSelected. It then notifies listeners with the tile and its Tag. On release it
            // shows brush 2 until MouseLeave restores the state brush.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if (ProfileSelect.IsChecked == false)
                {
                    ProfileSelect.IsChecked = true;
                }
                if(ELVAVELControlNotifyCallback != null)
                {                    
                    ELVAVELControlNotifyCallback(this, this.Tag);
                }
            }
            else
            {       
                this.Background = ELVAVELGameProfileImage.BackgroundImage[2];
                
            }
        }
        public void ELVAVELComponent_ChangeSize()
        {
            // Base layout at scale 1: the tile is 165 by 200, the icon 96 by 96 at (20, 25), and
            // the name 110 by 60 at (20, 0) with font size 18.
            Width = 165 * ELVAVELBase.WidthScale;
            Height = 200 * ELVAVELBase.HeightScale;
            Thickness margin = new Thickness();
            margin.Left = 20 * ELVAVELBase.WidthScale;
            margin.Top = 25 * ELVAVELBase.HeightScale;
            ProfileIcon.Margin = margin;
            ProfileIcon.Width = 96 * ELVAVELBase.WidthScale;
            ProfileIcon.Height = 96 * ELVAVELBase.HeightScale;
            // Thickness is a struct, so reusing margin after the assignment above does not alter
            // ProfileIcon.Margin.
            margin.Left = 20 * ELVAVELBase.WidthScale;
            margin.Top = 0;
            ProfileName.Margin = margin;
            ProfileName.Width = 110 * ELVAVELBase.WidthScale;
            ProfileName.Height = 60 * ELVAVELBase.HeightScale;
            ProfileName.FontSize = 18 * ELVAVELBase.WidthScale;
        }
        private void ButtonStatus()
        {
            // Checked tiles keep brush 1, the same brush MouseEnter shows, so they stay
            // highlighted. Unchecked tiles return to brush 0.
            if (ProfileSelect.IsChecked == true)
            {
                this.Background = ELVAVELGameProfileImage.BackgroundImage[1];
            }
            else
            {              
                this.Background = ELVAVELGameProfileImage.BackgroundImage[0];
            }
        }
    }
}
