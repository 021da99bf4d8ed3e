/*
 * Image-backed button that swaps its background among normal, hover, press and disable images and
 * shows its text through the inner Message element. The state images are loaded once and shared by
 * every instance through the nested static class. The Loaded handler paints the current enable
 * state, applies the scaled size, and hooks the mouse, enable and global size events; Unloaded
 * detaches them. Text can arrive through the DisplayText dependency property, whose change
 * callback forwards it to the plain property of the same name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace WelnoDex.Common
{
    public partial class ELVAVELButton : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The static constructor runs on first use of this class. The four images are therefore
        /// read once, from the resource path current at that moment, and shared by all buttons.
        /// </summary>
        public static class ELVAVELButtonImage
        {
            public static System.Windows.Media.Imaging.BitmapImage[] BackgroundImage;
            static ELVAVELButtonImage()
            {
                // The array is sized by ImageStatusCount, and only the four states filled below
                // have images.
                BackgroundImage = new System.Windows.Media.Imaging.BitmapImage[(int)ImageStatus.ImageStatusCount];
                LoadUILibrary();
            }

            static private void LoadUILibrary()
            {
                BackgroundImage[(int)ImageStatus.ImageStatusNormal] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_normal.png"));
                BackgroundImage[(int)ImageStatus.ImageStatusHover] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_hover.png"));
                BackgroundImage[(int)ImageStatus.ImageStatusPress] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_press.png"));
                BackgroundImage[(int)ImageStatus.ImageStatusDisable] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_disable.png"));
            }
        }

        //Define the dependency property      
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(ELVAVELButton), new PropertyMetadata("", DisplayTextChangedEvent));//当值改变事件      
        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Setting the dependency property, for example from a binding or SetValue, lands here
            // and copies the value into the plain property; null values are ignored. Setting the
            // plain property does not update the dependency property.
            ELVAVELButton self = dependencyObject as ELVAVELButton;
            if (self != null && args.NewValue != null)
            {
                self.DisplayText = args.NewValue.ToString();
            }
        }

        private string g_DisplayText;
        /// <summary>
        /// Unscaled font size; the size actually applied is this value times WidthScale.
        /// </summary>
        private double g_DisplayTextSize = 20;

        public string DisplayText
        {
            get { return g_DisplayText; }
            // Writes through to Message, so this works only after InitializeComponent has created
            // it.
            set { g_DisplayText = value; Message.DisplayText = value; }
        }
        public double DisplayTextSize
        {
            get { return g_DisplayTextSize; }
            set
            {
                g_DisplayTextSize = value;
                // Before load only the stored size changes, and ChangeSize in the Loaded handler
                // applies it later. For example, 20 with a WidthScale of 1.25 gives 25.
                if (this.IsLoaded)
                { 
                        this.FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
                    
                }
            }
        }

        public ELVAVELButton()
        {
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Paints the state for the current IsEnabled first, because the change handler
            // attached below reacts only to later changes.
            ButtonStatus(IsEnabled);
            ELVAVELComponent_ChangeSize();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);
            this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
            
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void ELVAVELComponent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving restores the normal or disable image according to the current enable state.
            if (this.IsEnabled)
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusNormal];
            }
            else
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusDisable];
            }
        }

        private void ELVAVELComponent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusHover];
        }

        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Release returns to the normal image and press shows the press image; no click
            // notification is raised here.
            if (e.ButtonState == MouseButtonState.Released)
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusNormal];
            }
            else
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusPress];
            }
        }



        public void ELVAVELComponent_ChangeSize()
        {
            // Base size is 200 by 50, scaled by the shared factors.
            this.Width = 200 * ELVAVELBase.WidthScale;
            this.Height = 50 * ELVAVELBase.HeightScale;
            this.FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
        }
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonStatus((bool)e.NewValue);
        }

        private void ButtonStatus(bool Status)
        {
            // Only the background image and the text opacity change; disabled text is drawn at
            // half opacity.
            if (Status)
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusNormal];
                Message.Opacity = 1.0;
            }
            else
            {
                BackgroundImage.Source = ELVAVELButtonImage.BackgroundImage[(int)ImageStatus.ImageStatusDisable];
                Message.Opacity = 0.5;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing new delegate instances detaches the originals, because delegates with the
            // same target and method compare equal.
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseEnter -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);
            this.MouseLeave -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);
            this.IsEnabledChanged -= new System.Windows.DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
        }
    }
}
