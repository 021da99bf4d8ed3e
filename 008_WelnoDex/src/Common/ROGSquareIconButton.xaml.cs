/*
 * Shows a 50 by 50 square button with one of two icons, chosen by ButtonType, over a background
 * that changes with hover, press and enabled state. Images come from static arrays in the nested
 * ROGSquareIcon, loaded once from ROGBase.UsedUIResourcePath. Loaded assigns images, sets the size
 * and hooks the mouse, enabled and shared size-change events; Unloaded removes them. ButtonType
 * goes from the dependency property callback into a CLR setter, which swaps the icon once the
 * control is loaded.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    /// <summary>
    /// Interaction logic for ROGSquareIconButton.xaml
    /// </summary>
    public partial class ROGSquareIconButton : UserControl
    {
        /// <summary>
        /// The default 0 selects IconImage[0], which is loaded from the disconnected image.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register("ButtonType", typeof(int), typeof(ROGSquareIconButton),
                new PropertyMetadata(0, new PropertyChangedCallback(ButtonTypeChangedEvent)));

        private static void ButtonTypeChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGSquareIconButton InvalidComponent = dependencyObject as ROGSquareIconButton;
            if (InvalidComponent != null && args.NewValue != null)
            {
                // Passes the bound value to the CLR setter, whose own write does not touch the
                // dependency property.
                InvalidComponent.ButtonType = (int)args.NewValue;
            }
        }
        /// <summary>
        /// Backing field for ButtonType; the getter reads this, not the dependency property.
        /// </summary>
        public int g_ButtonType = 0;

        /// <summary>
        /// Button type, selects the icon (connected or disconnected).
        /// </summary>
        public int ButtonType
        {
            get { return g_ButtonType; }
            set
            {
                g_ButtonType = value;
                if (IsLoaded)
                {
                    // Only 0 and 1 are valid, because IconImage has two entries and a larger index
                    // throws.
                    IconImage.Source = ROGSquareIcon.IconImage[g_ButtonType];
                }
            }
        }


        //class initialization
        public ROGSquareIconButton()
        {
            InitializeComponent();
        }

        //Initialize control elements, update UI and register events
        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            #region Dependency Property
            BackgourndImage.Source = ROGSquareIcon.BackgroundImage[0];
            IconImage.Source = ROGSquareIcon.IconImage[g_ButtonType];
            #endregion

            #region Set UI
            ROGComponent_ChangeSize();
            #endregion
        
            #region Register events
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            this.MouseEnter += new MouseEventHandler(ROGComponent_MouseEnter);
            this.MouseLeave += new MouseEventHandler(ROGComponent_MouseLeave);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ROGComponent_IsEnabledChanged);
            // IsEnabledChanged fires only on later changes, so the current state is applied once
            // here.
            ButtonStatus(this.IsEnabled);
            // A static event, so Unloaded has to remove this handler.
            ROGBase.ROGControlSizeChangeEvent += new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
            #endregion
        }

        //Unregister events
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            this.MouseEnter -= new MouseEventHandler(ROGComponent_MouseEnter);
            this.MouseLeave -= new MouseEventHandler(ROGComponent_MouseLeave);
            this.IsEnabledChanged -= new DependencyPropertyChangedEventHandler(ROGComponent_IsEnabledChanged);
            ROGBase.ROGControlSizeChangeEvent -= new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }

        //Event that become activated when mouse leaves the button area
        private void ROGComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            BackgourndImage.Source = ROGSquareIcon.BackgroundImage[0];
        }

        //Event that become activated when mouse enter the button area 
        private void ROGComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            BackgourndImage.Source = ROGSquareIcon.BackgroundImage[1];
        }

        //Event that become activated when mouse click the button area
        private void ROGComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // Press and release share this handler; release shows the normal background even while
            // the pointer is still over the button.
            if (e.ButtonState == MouseButtonState.Released)
            {
                BackgourndImage.Source = ROGSquareIcon.BackgroundImage[0];
            }
            else
            {
                BackgourndImage.Source = ROGSquareIcon.BackgroundImage[2];
            }
        }

        //ROGComponent_ChangeSize method, api to set default diemensions for this control
        public void ROGComponent_ChangeSize()
        {
            // At scale 1 the button is 50 by 50.
            this.Width = 50F * ROGBase.WidthScale;
            this.Height = 50F * ROGBase.HeightScale;
        }

        //Enables/Disables the buttons
        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonStatus((bool)e.NewValue);
        }

        //Internal method that enables/disables the buttons
        private void ButtonStatus(bool IsEnable)
        {
            if (IsEnable)
            {
                // BackgroundImage index 3 is the disabled look.
                BackgourndImage.Source = ROGSquareIcon.BackgroundImage[0];
            }
            else
            {
                BackgourndImage.Source = ROGSquareIcon.BackgroundImage[3];
            }
        }


        /// <summary>
        /// ROGSquareIcon class that holds the images
        /// </summary>
        public static class ROGSquareIcon
        {
            /// <summary>
            /// Indexes are normal, hover, press and disabled, in that order.
            /// </summary>
            public static BitmapImage[] BackgroundImage = new BitmapImage[4];
            public static BitmapImage[] IconImage = new BitmapImage[2];

            /// <summary>
            /// The static constructor runs once, before the first use, so UsedUIResourcePath must
            /// be set by then.
            /// </summary>
            static ROGSquareIcon()
            {
                LoadUILibrary();
            }

            /// <summary>
            /// Method to initalize the images for this control 
            /// </summary>
            private static void LoadUILibrary()
            {
                BackgroundImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_square_normal.png"));
                BackgroundImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_square_hover.png"));
                BackgroundImage[2] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_square_press.png"));
                BackgroundImage[3] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_square_disable.png"));


                // Index 1 is the connected icon and index 0 the disconnected one, matching
                // ButtonType.
                IconImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_mobile_connected.png"));
                IconImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_ic_mobile_disconnected.png"));
            }
        }
    }
}
