/*
 * Shows a number on a round button whose background switches among four shared images: normal,
 * hover, pressed (used for the checked state) and disabled. Group behaviour is delegated to a
 * RadioButton the control creates on Loaded. IsChecked is mirrored into that RadioButton, and its
 * Checked and Unchecked events update the field and the background. A click sets IsChecked to
 * true, the RadioButton raises Checked, and ROGControlNotifyEvent reports the group name and the
 * displayed number. Mouse, enabled-state and resize handlers are attached on Loaded and detached
 * on Unloaded, so a reloaded control holds one subscription of each.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    public partial class ROGNumberSwitchButton : UserControl
    {

        #region ROG Standard User Control 
        public event ROGControlEventHandler ROGControlNotifyEvent
        {
            add
            {
                ROGControlNotifyCallback += value;
            }
            remove
            {
                ROGControlNotifyCallback -= value;
            }
        }

        /// <summary>
        /// Backing delegate for ROGControlNotifyEvent. It is invoked with the group name and the
        /// displayed number rather than with the control.
        /// </summary>
        private ROGControlEventHandler ROGControlNotifyCallback;


        /// <summary>
        /// The images are loaded once per process on first use and shared by every instance. Index
        /// 0 is normal, 1 hover, 2 press and 3 disable.
        /// </summary>
        private static class ROGNumberButtonImage
        {
            public static ImageBrush[] ONImage;

            static ROGNumberButtonImage()
            {
                ONImage = new ImageBrush[4];
                LoadUILibrary();
            }


            private static void LoadUILibrary()
            {


                ONImage[0] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_numberswitch_normal.png")));
                ONImage[1] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_numberswitch_hover.png")));
                ONImage[2] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_numberswitch_press.png")));
                ONImage[3] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_numberswitch_disable.png")));
            }

        }


        #region Defining Dependency properties
        public static readonly DependencyProperty DisplayNumberProperty = DependencyProperty.Register("DisplayNumber", typeof(int), typeof(ROGNumberSwitchButton),
            new PropertyMetadata(0, DisplayNumberChangedEvent));

        /// <summary>
        /// Like the other change callbacks here, this passes the value through the CLR setter,
        /// which updates the Number label immediately.
        /// </summary>
        static void DisplayNumberChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGNumberSwitchButton;
            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {
                    AssignObject.DisplayNumber = (int)args.NewValue;
                }
            }
        }

        //IsChecked(是否選取)的setter,getter
        public bool IsChecked
        {
            get
            {
                return g_IsChecked;
            }
            set
            {
                // Before Loaded there is no RadioButton yet, and Loaded copies g_IsChecked into
                // the one it creates. Once the RadioButton exists, setting true here raises its
                // Checked event. That runs RadioButton_Checked and the notification before this
                // setter stores the field.
                if (g_RadioButton != null)
                    g_RadioButton.IsChecked = value;

                g_IsChecked = value;
            }
        }

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ROGNumberSwitchButton),
            new PropertyMetadata(false, IsCheckedChangedEvent));

        static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGNumberSwitchButton;
            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {
                    AssignObject.IsChecked = (bool)args.NewValue;
                }
            }
        }
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(ROGNumberSwitchButton),
            new PropertyMetadata(string.Empty, GroupNameChangedEvent));

        /// <summary>
        /// The stored name reaches the RadioButton only in ROGComponent_Loaded, so a change after
        /// loading does not move the button to another group.
        /// </summary>
        static void GroupNameChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGNumberSwitchButton;
            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {
                    AssignObject.GroupName = args.NewValue.ToString();
                }
            }
        }


        #endregion

        public ROGNumberSwitchButton()
        {
            InitializeComponent();
        }


        #region Defining say Setter and Getter's properties for the RadioButton
        /// <summary>
        /// Mirror of the checked state read by NormalStatus. It is written by the IsChecked setter
        /// and by the RadioButton's Checked and Unchecked handlers.
        /// </summary>
        public bool g_IsChecked = false;
        public string GroupName
        {
            get
            {
                return g_GroupName;
            }
            set
            {
                g_GroupName = value;
            }
        }

        public int DisplayNumber
        {
            get
            {
                return g_DisplayNumber;
            }
            set
            {
                g_DisplayNumber = value;
                // Number is a XAML element created by InitializeComponent in the constructor, so
                // this works before the control is loaded.
                this.Number.Content = g_DisplayNumber.ToString();
            }

        }

        #endregion

        private string g_GroupName;
        private int g_DisplayNumber;
        // 當此元件被呼叫時觸發
        private RadioButton g_RadioButton = null;

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            //新增RadioButton給前景使用
            g_RadioButton = new RadioButton();

            // A new RadioButton is made on every Loaded. Its state is set before Checked is
            // subscribed, so an initially checked button raises no notification here.
            g_RadioButton.GroupName = this.GroupName;
            g_RadioButton.IsChecked = g_IsChecked;

            // NormalStatus picks the press image for a checked button and the normal one
            // otherwise, or the disable image when the control is disabled.
            NormalStatus();

            ROGComponent_ChangeSize();

            MouseLeftButtonDown += ROGComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp += ROGComponent_MouseLeftButtonStatus;
            MouseEnter += ROGComponent_MouseEnter;
            MouseLeave += ROGComponent_MouseLeave;

            this.IsEnabledChanged += ROGComponent_IsEnabledChanged;


            //using new events and it will be good if your control have RoutedEventHandler
            g_RadioButton.Unchecked += ROGComponent_Uncecked;
            g_RadioButton.Checked += RadioButton_Checked;


            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing these handlers keeps the next Loaded from adding a second copy. The
            // RadioButton handlers are removed from the instance that the next Loaded will
            // replace.
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;

            MouseLeftButtonDown -= ROGComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp -= ROGComponent_MouseLeftButtonStatus;
            MouseEnter -= ROGComponent_MouseEnter;
            MouseLeave -= ROGComponent_MouseLeave;

            this.IsEnabledChanged -= ROGComponent_IsEnabledChanged;

            //using new events and it will be good if your control have RoutedEventHandler
            g_RadioButton.Unchecked -= ROGComponent_Uncecked;
            g_RadioButton.Checked -= RadioButton_Checked;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            g_IsChecked = true;
            // This normal image is shown only until NormalStatus runs. After a click,
            // ROGComponent_MouseLeftButtonStatus calls NormalStatus right away, and the press
            // image for the checked state replaces it.
            this.Background = ROGNumberButtonImage.ONImage[0];


            // Receivers get the group name as the first argument, so one handler can tell which
            // group changed and which number was chosen.
            if (ROGControlNotifyCallback != null)
                ROGControlNotifyCallback.Invoke(this.GroupName, this.DisplayNumber);

        }

        private void ROGComponent_Uncecked(object sender, RoutedEventArgs e)
        {
            g_IsChecked = false;
            this.Background = ROGNumberButtonImage.ONImage[0];
        }


        #region Status
        /// <summary>
        /// Chooses the background from both IsEnabled and the checked state. It is called on load,
        /// on mouse leave and after each left-button event.
        /// </summary>
        public void NormalStatus()
        {
            if (this.IsEnabled)
            {
                if (g_IsChecked)
                    this.Background = ROGNumberButtonImage.ONImage[2];
                else
                    this.Background = ROGNumberButtonImage.ONImage[0];
            }
            else
                DisableStatus();
        }
        public void DisableStatus()
        {
            this.Background = ROGNumberButtonImage.ONImage[3];
        }
        public void HoverStatus()
        {
            this.Background = ROGNumberButtonImage.ONImage[1];
        }

        private void ROGComponent_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (g_IsChecked)
                this.Background = ROGNumberButtonImage.ONImage[2];
            else
                this.Background = ROGNumberButtonImage.ONImage[0];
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
            // Handles both button-down and button-up. Only a press on an unchecked button checks
            // it, and a press on a checked one leaves it checked, so clicking cannot clear the
            // button. Each event then refreshes the background.
            if (e.ButtonState == MouseButtonState.Pressed && !IsChecked)
            {
                IsChecked = true;
            }

            NormalStatus();
        }

        #endregion





        /// <summary>
        /// Unscaled font size shared by every instance.
        /// </summary>
        private static double Default_Font_Size = 20.0;


        public void ROGComponent_ChangeSize()
        {
            // For example, WidthScale 1.5 and HeightScale 1.25 give 78 by 65 with a font size of
            // 30.
            this.Width = 52 * ROGBase.WidthScale;
            this.Height = 52 * ROGBase.HeightScale;
            //便於前面顯示字型大小
            this.FontSize = Default_Font_Size * ROGBase.WidthScale;
        }

        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Covers enabling and disabling after load. NormalStatus itself falls back to
            // DisableStatus, so the two paths agree.
            if ((bool)e.NewValue)
                NormalStatus();
            else
                DisableStatus();
        }
        #endregion
    }
}
