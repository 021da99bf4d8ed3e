/*
 * Draws a custom radio button as one image whose picture follows the checked, hover and enabled
 * state, sized by the shared ROGBase scale factors. The pictures are loaded once into a nested
 * static cache and shared by reference across instances once each control has loaded. Loaded wires
 * the mouse handlers and the global resize event, and Unloaded removes them, so the status methods
 * and the IsChecked setter touch the image only after Loaded has run. A left press on an unchecked
 * button checks it and reports Tag and the new state through ROGControlNotifyEvent, while pressing
 * a checked button does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    /// <summary>
    /// Interaction logic for ROGRadioButton.xaml
    /// </summary>
    public partial class ROGRadioButton : UserControl
    {
        /// <summary>
        /// Delegate list behind ROGControlNotifyEvent, invoked with Tag and IsChecked when a press
        /// or check change is reported; it is null while nobody subscribes, hence the null checks
        /// before each call.
        /// </summary>
        private ROGControlEventHandler ROGControlNotifyCallback;
        /// <summary>
        /// Null until Loaded copies in the shared array references, so indexing it earlier throws.
        /// </summary>
        private BitmapImage[] OFFImage;
        private BitmapImage[] ONImage;

        #region ROGRadioButtonImage
        /// <summary>
        /// Shared image cache: the static constructor runs once, on first access, so every instance
        /// reuses the same BitmapImage objects. NormalStatus reads index 0, HoverStatus index 1 and
        /// DisableStatus index 2.
        /// </summary>
        public static class ROGRadioButtonImage
        {
            public static BitmapImage[] OFFImage = new BitmapImage[4];
            public static BitmapImage[] ONImage = new BitmapImage[4];
            static ROGRadioButtonImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                ONImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_press.png"));
                ONImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_hover.png"));
                ONImage[2] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_press.png"));
                ONImage[3] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_disable.png"));             

                // The unchecked look uses one picture in every slot, so hovering or disabling an
                // unchecked button shows no visible change.
                OFFImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_normal.png"));
                OFFImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_normal.png"));
                OFFImage[2] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_normal.png"));
                OFFImage[3] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_btn_radio_normal.png"));
            }
        }
        #endregion

        public ROGRadioButton()
        {
            InitializeComponent();
            
        }

        #region Event Handlers
        public void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies only the array references; this must happen before NormalStatus or
            // DisableStatus, which index these arrays.
            ONImage = ROGRadioButtonImage.ONImage;
            OFFImage = ROGRadioButtonImage.OFFImage;

            if(this.IsEnabled)
                NormalStatus();
            else
                DisableStatus();
            ROGComponent_ChangeSize();

            // Both down and up go to one handler that acts only on the Pressed state, so one click
            // is handled once.
            this.MouseLeftButtonDown += ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp += ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter += ROGComponent_MouseEnter;
            this.MouseLeave += ROGComponent_MouseLeave;

            // The static event holds a reference to this control until Unloaded removes the
            // handler.
            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;
        }

        public void ROGComponent_ChangeSize()
        {
            // The base size is 80 units, so a WidthScale of 1.5 gives a width of 120.
            DisplayImage.Width = 80 * ROGBase.WidthScale;
            DisplayImage.Height = 80 * ROGBase.HeightScale;
        }

        public void NormalStatus()
        {
            if (IsChecked)
                DisplayImage.Source = ONImage[0];
            else
                DisplayImage.Source = OFFImage[0];
        }

        public void DisableStatus()
        {
            if (IsChecked)
                DisplayImage.Source = ONImage[2];
            else
                DisplayImage.Source = OFFImage[2];
        }

        public void HoverStatus()
        {
            if (IsChecked)
                DisplayImage.Source = ONImage[1];
            else
                DisplayImage.Source = OFFImage[1];
        }

        /// <summary>
        /// Shows the normal-state picture for the new value, then passes Tag and IsChecked to any
        /// subscribers.
        /// </summary>
        private void ROGComponent_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            if(IsChecked)
                this.DisplayImage.Source = ONImage[0];
            else
                this.DisplayImage.Source = OFFImage[0];

            if(this.ROGControlNotifyCallback != null)
                this.ROGControlNotifyCallback(this.Tag, this.IsChecked);
        }

        private void ROGComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            NormalStatus();
        }
        
        private void ROGComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            HoverStatus();
        }

        private void ROGComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if(e.ButtonState == MouseButtonState.Pressed)
            {
                // Only an unchecked button reacts, so a press never unchecks it; the negation
                // therefore always sets true.
                if(this.IsChecked == false)
                {
                    this.IsChecked = !this.IsChecked;
                    NormalStatus();
                    if (this.ROGControlNotifyCallback != null)
                        this.ROGControlNotifyCallback(this.Tag, this.IsChecked);
                }
            }
        }
        #endregion

        #region ROGComponent_IsEnabledChanged
        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue carries the new IsEnabled value boxed as a bool.
            if ((bool)e.NewValue == true)
            {
                NormalStatus();
            }
            else
            {
                DisableStatus();
            }
        }
        #endregion

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(ROGRadioButton),
                new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChangedEvent)));

        /// <summary>
        /// Sends changes made through SetValue or a binding into the CLR setter so the image
        /// refreshes; the repeated SetValue stores an equal value, which WPF does not report as a
        /// further change.
        /// </summary>
        private static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRadioButton sender = dependencyObject as ROGRadioButton;
            if (sender != null)
            {
                if (args.NewValue != null)
                {
                    sender.IsChecked = (bool)args.NewValue;
                }
            }
        }

        public bool IsChecked
        {
            set
            {
                this.SetValue(IsCheckedProperty, value);
                // Guard, because the image arrays are null until Loaded has assigned them.
                if(this.IsLoaded)
                    NormalStatus();
            }
            get
            {
                return (bool)this.GetValue(IsCheckedProperty);
            }
        }
        /// <summary>
        /// ContentControl을 통해서 DependencyProperty에 Binding이 되지 않는 현상이 발생됨에 따라서
        /// 별도적인 callback 경로를 생성하였음
        /// </summary>
        public event ROGControlEventHandler ROGControlNotifyEvent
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

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes each subscription made in Loaded, so a later Loaded does not attach the
            // handlers a second time.
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;

            this.MouseLeftButtonDown -= ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter -= ROGComponent_MouseEnter;
            this.MouseLeave -= ROGComponent_MouseLeave;
        }

    }
}
