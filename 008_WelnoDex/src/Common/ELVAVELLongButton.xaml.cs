/*
 * Provides a fixed-size image button whose background cycles through four shared bitmaps by mouse
 * and enabled state, and whose label is forwarded to the child Message element. The load handler
 * applies the enabled look and scales size and font from ELVAVELBase. It then subscribes to mouse,
 * enabled and global resize events, and the unload handler removes those same handlers, so a
 * reload does not stack duplicates. Changes to the DisplayText dependency property reach Message
 * through the plain DisplayText setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELLongButton.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELLongButton : UserControl
    {

        #region ELVAVEL Button Image Definition
        /// <summary>
        /// Loaded once per process by the static constructor and shared by every button instance;
        /// index 0 is normal, 1 hover, 2 press, 3 disabled.
        /// </summary>
        public static class ELVAVELLongButtonImage
        {
            public static BitmapImage[] BackgroundImage = new BitmapImage[4];
            static ELVAVELLongButtonImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {
                BackgroundImage[0] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_backup_normal.png"));
                BackgroundImage[1] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_backup_hover.png"));
                BackgroundImage[2] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_backup_press.png"));
                BackgroundImage[3] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_backup_disable.png"));
            }
        }
        #endregion


        #region Dependency Property definition
        /// <summary>
        /// The change callback passes non-null new values to the CLR setter; a null value is
        /// ignored, leaving the previous text on Message.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(ELVAVELLongButton), new PropertyMetadata("", DisplayTextChangedEvent));
       
       
        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELLongButton specialMetroButton = dependencyObject as ELVAVELLongButton;
            if (specialMetroButton != null && args.NewValue != null)
            {
                specialMetroButton.DisplayText = args.NewValue.ToString();
            }
        }

        /// <summary>
        /// Backing field for the getter, which reads this field rather than the dependency property
        /// value.
        /// </summary>
        private string g_DisplayText;
        public string DisplayText
        {
            get
            {
                return g_DisplayText;
            }
            set
            {

                g_DisplayText = value;
                Message.DisplayText = value;

            }
        }

        /// <summary>
        /// Unscaled size; the applied font is this times WidthScale, so the default 20 at scale 1.5
        /// gives 30.
        /// </summary>
        private double g_DisplayTextSize = 20;
        public double DisplayTextSize
        {
            get
            {
                return g_DisplayTextSize;
            }
            set
            {
                g_DisplayTextSize = value;
                // Before Loaded, only the field is stored; ELVAVELComponent_ChangeSize applies
                // the scaled font size on load.
                if (IsLoaded)
                {
                    FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
                }
            }
        }
        
        #endregion



        public ELVAVELLongButton()
        {
            InitializeComponent();
            
        }

     
        /// <summary>
        /// Sets the resting image and scaled size before wiring events; every handler attached here
        /// is removed in UserControl_Unloaded.
        /// </summary>
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            ButtonStatus(IsEnabled);
            ELVAVELComponent_ChangeSize();
            MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
            MouseEnter += ELVAVELComponent_MouseEnter;
            MouseLeave += ELVAVELComponent_MouseLeave;
            IsEnabledChanged += ELVAVELComponent_IsEnabledChanged;
            ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// Restores the resting image that matches IsEnabled, undoing the hover image set on enter.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsEnabled)
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[0];
            else
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[3];

        }

        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[1];
        }

        /// <summary>
        /// Handles both button down and up: a release shows the normal image rather than hover, so
        /// the hover image returns only on the next enter.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[0];
            else
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[2];
        }

        /// <summary>
        /// Design size is 404 by 50, scaled per axis, so WidthScale 1.5 and HeightScale 1.2 give
        /// 606 by 60 with font 30. It is public so the global resize event can invoke it.
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            Width = 404 * ELVAVELBase.WidthScale;
            Height = 50 * ELVAVELBase.HeightScale;
            FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
            
        }

        protected void ELVAVELComponent_IsEnabledChanged(Object sender,
            DependencyPropertyChangedEventArgs e)
        {

            ButtonStatus((bool)e.NewValue);
           
        }

        /// <summary>
        /// Disabled shows image 3 and halves the label's opacity; enabled restores image 0 and full
        /// opacity.
        /// </summary>
        private void ButtonStatus(bool Status)
        {
            if (Status)
            {
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[0];
                Message.Opacity = 1;
            }
            else
            {
                BackgroundImage.Source = ELVAVELLongButtonImage.BackgroundImage[3];
                Message.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Removing the static ELVAVELBase subscription stops the static event from holding and
        /// resizing this control after unload.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
            MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp -= ELVAVELComponent_MouseLeftButtonStatus;
            MouseEnter -= ELVAVELComponent_MouseEnter;
            MouseLeave -= ELVAVELComponent_MouseLeave;
            IsEnabledChanged -= ELVAVELComponent_IsEnabledChanged;
        }
    }
}
