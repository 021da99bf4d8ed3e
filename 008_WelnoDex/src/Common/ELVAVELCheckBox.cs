/*
 * Draws a picture-based check box that swaps between checked and unchecked images for its normal,
 * hover and disabled looks, and toggles on a left-button press. The six images are loaded once
 * into static arrays that all instances share. Each control's Loaded handler takes those arrays,
 * paints the current state, sizes itself and attaches the mouse and resize handlers, which
 * Unloaded removes. Each toggle made with the mouse reports the control's Tag and new state to
 * subscribers of ELVAVELControlNotifyEvent.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Shell;
using Microsoft.Win32;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELCheckBox.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELCheckBox : UserControl
    {
        /// <summary>
        /// The static constructor runs on first access and builds the URIs from
        /// ELVAVELBase.UsedUIResourcePath as it is at that moment, so all instances share one image
        /// set for the life of the program.
        /// </summary>
        public static class ELVAVELCheckBoxImage
        {
            public static BitmapImage[] OFFImage = new BitmapImage[3];
            public static BitmapImage[] ONImage = new BitmapImage[3];
            static ELVAVELCheckBoxImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {
                ONImage[0] = new BitmapImage(
                  new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_check_default.png")
                );
                ONImage[1] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_check_hover.png")
                );
                ONImage[2] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_check_press.png")
                );

                OFFImage[0] = new BitmapImage(
                  new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_uncheck_default.png")
                );
                OFFImage[1] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_uncheck_hover.png")
                );
                OFFImage[2] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_checkbox_uncheck_default.png")
                );
            }
        }


        /// <summary>
        /// Defaults to false. The change callback sends values set through XAML, bindings or
        /// SetValue into the CLR setter so the image is refreshed.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ELVAVELCheckBox), new PropertyMetadata(false,
          IsCheckedChangedEvent));

        /// <summary>
        /// Writing the same value back through IsChecked does not loop, because the property
        /// already holds it and WPF raises no second change; the setter only repaints.
        /// </summary>
        private static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELCheckBox elvavelTextBox = dependencyObject as ELVAVELCheckBox;
            if ((null != elvavelTextBox) && (null != args.NewValue))
            {
                elvavelTextBox.IsChecked = (Boolean)args.NewValue;
            }
        }

        /// <summary>
        /// Before load the setter only stores the value, because the image arrays are assigned in
        /// the Loaded handler and NormalStatus would otherwise index null arrays.
        /// </summary>
        public Boolean IsChecked
        {
            get
            {
                return (Boolean)this.GetValue(ELVAVELCheckBox.IsCheckedProperty);
            }
            set
            {
                this.SetValue(ELVAVELCheckBox.IsCheckedProperty, value);
                if (this.IsLoaded)
                {
                    this.NormalStatus();
                }
            }
        }

        /// <summary>
        /// Backing delegate for ELVAVELControlNotifyEvent, invoked with the control's Tag and the
        /// new checked state.
        /// </summary>
        private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;



        /* Image Source */
        BitmapImage[] OFFImage;
        BitmapImage[] ONImage;




        //ELVAVELControlNotify
        public event ELVAVELControlEventHandler ELVAVELControlNotifyEvent
        {
            add
            {
                this.ELVAVELControlNotifyCallback += value;
            }

            remove
            {
                this.ELVAVELControlNotifyCallback -= value;
            }
        }



        /* Public Method */
        public ELVAVELCheckBox()
        {
            this.InitializeComponent();
        }

        /* Private Method */
        public void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {

            // The instance fields point at the shared static arrays. Touching
            // ELVAVELCheckBoxImage here triggers its one-time loading on the first Loaded.
            this.ONImage = ELVAVELCheckBoxImage.ONImage;
            this.OFFImage = ELVAVELCheckBoxImage.OFFImage;

            // The starting look follows IsEnabled at load time.
            if (this.IsEnabled)
                this.NormalStatus();
            else
                this.DisableStatus();


            //事件
            ELVAVELComponent_ChangeSize();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseEnter += new MouseEventHandler(this.ELVAVELComponent_MouseEnter);
            this.MouseLeave += new MouseEventHandler(this.ELVAVELComponent_MouseLeave);
                 
            // The static subscription keeps the box resized when the shared scales change.
            // Unloaded must remove it so that ELVAVELBase stops holding the control.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += this.ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// The design size is 21 by 21, so at a scale of 2 the image is 42 by 42.
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            this.DisplayImage.Width = 21 * ELVAVELBase.WidthScale;
            this.DisplayImage.Height = 21 * ELVAVELBase.HeightScale;
        }

        /// <summary>
        /// NormalStatus, DisableStatus and HoverStatus differ only in the slot they use: 0 for
        /// normal, 2 for disabled and 1 for hover. Each reads from the checked or unchecked array
        /// to match IsChecked.
        /// </summary>
        public void NormalStatus()
        {
            if (IsChecked)
            {
                this.DisplayImage.Source = this.ONImage[0];
            }
            else
            {
                this.DisplayImage.Source = this.OFFImage[0];
            }
        }

        public void DisableStatus()
        {
            if (IsChecked)
            {
                this.DisplayImage.Source = this.ONImage[2];
            }
            else
            {
                this.DisplayImage.Source = this.OFFImage[2];
            }
        }

        public void HoverStatus()
        {
            if (IsChecked)
            {
                this.DisplayImage.Source = this.ONImage[1];
            }
            else
            {
                this.DisplayImage.Source = this.OFFImage[1];
            }
        }

        /// <summary>
        /// Redraws the normal image for the current state and notifies subscribers with Tag and
        /// IsChecked, the same report the mouse handler sends.
        /// </summary>
        private void ELVAVELComponent_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (IsChecked)
            {
                this.DisplayImage.Source = this.ONImage[0];
            }
            else
            {
                this.DisplayImage.Source = this.OFFImage[0];
            }

            //Callback
            if (this.ELVAVELControlNotifyCallback != null)
            {
                this.ELVAVELControlNotifyCallback(this.Tag, this.IsChecked);
            }
        }

        /// <summary>
        /// Leaving restores the normal image and entering shows the hover image, whatever the
        /// enabled state.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            this.NormalStatus();
        }

        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            this.HoverStatus();
        }
        /// <summary>
        /// Only a press toggles; a release also reaches this handler and is ignored. For example,
        /// an unchecked box that is pressed becomes checked, shows ONImage[0] and sends (Tag, true)
        /// to the callback. It keeps the normal image while the pointer stays over it, until the
        /// pointer enters again.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                IsChecked = !(IsChecked);
                this.NormalStatus();
                //Callback
                if (this.ELVAVELControlNotifyCallback != null)
                {
                    this.ELVAVELControlNotifyCallback(this.Tag, this.IsChecked);
                }
            }
        }

        /// <summary>
        /// An enabled box shows the normal image and a disabled one the disabled image, both for
        /// the current checked state.
        /// </summary>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue)
                this.NormalStatus();
            else
                this.DisableStatus();

        }

        /// <summary>
        /// IsEnabledChanged is not detached here, because the Loaded handler never attaches it. The
        /// mouse handlers are removed so that a later Loaded does not attach them twice.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= this.ELVAVELComponent_ChangeSize;

            this.MouseLeftButtonDown -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter -= this.ELVAVELComponent_MouseEnter;
            this.MouseLeave -= this.ELVAVELComponent_MouseLeave;
        }
    }
}
