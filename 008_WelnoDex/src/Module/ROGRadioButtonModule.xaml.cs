/*
 * Draws a radio-button look, an image plus a text label, and keeps the real checked state in a
 * hidden RadioButton that Loaded creates with the control's GroupName and IsChecked. A left-button
 * release checks that inner button, and its Checked and Unchecked events write back into the
 * IsChecked dependency property and repaint. Setting IsChecked from outside pushes the value into
 * the inner button. Images and font size follow the shared ROGBase scale factors, re-applied on
 * each resize event until Unloaded. Several dependency properties copy their new values into plain
 * CLR members through change callbacks, and the code reads those members.
 */
using WelnoDex.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    /// <summary>
    /// ROGRadioButtonModule.xaml 的互動邏輯
    /// </summary>
    public partial class ROGRadioButtonModule : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These are design values before scaling: HeightScale 0.8 gives a height of 48, and
        /// WidthScale 1.5 gives a font size of 30.
        /// </summary>
        private static double DEFAULT_HEIGHT = 60;
        private static double DEFAULT_FONT_SIZE = 20;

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
        /// Registered under the name DisplayValue. The value the code reads lives in
        /// g_DisplayValue, and the callback copies each non-null new value there through the
        /// setter.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
          "DisplayValue", typeof(string), typeof(ROGRadioButtonModule),
          new PropertyMetadata(string.Empty, new PropertyChangedCallback(DisplayValueChangedEvent)));
        private static void DisplayValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRadioButtonModule component = dependencyObject as ROGRadioButtonModule;
            if (component != null && args.NewValue != null)
            {
                component.DisplayValue = args.NewValue.ToString();
            }
        }
        private string g_DisplayValue = string.Empty;//擺這是為了讓畫面可以顯示
        public string DisplayValue
        {
            get
            {
                return g_DisplayValue;
            }
            set
            {
                g_DisplayValue = value;

                // Until the control reports IsInitialized, the value is only stored in the field
                // and the label is not touched.
                if (IsInitialized)
                {
                    this.DisplayText.Content = value;
                }
            }
        }

        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register(
        "GroupName", typeof(string), typeof(ROGRadioButtonModule),
        new PropertyMetadata(string.Empty, new PropertyChangedCallback(GroupnameChangedEvent)));
        /// <summary>
        /// The new value is copied into the plain GroupName property, which is read only when
        /// Loaded creates the inner RadioButton. A change after loading therefore does not reach
        /// the inner button.
        /// </summary>
        private static void GroupnameChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRadioButtonModule component = dependencyObject as ROGRadioButtonModule;
            if (component != null && args.NewValue != null)
            {
                component.GroupName = args.NewValue.ToString();
            }
        }
        public string GroupName { get; set; }

        public static readonly DependencyProperty DefaultSelectedIndexProperty = DependencyProperty.Register(
        "DefaultSelectedIndex", typeof(int), typeof(ROGRadioButtonModule),
        new PropertyMetadata(0, new PropertyChangedCallback(DefaultSelectedIndexChangedEvent)));
        private static void DefaultSelectedIndexChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRadioButtonModule component = dependencyObject as ROGRadioButtonModule;
            if (component != null && args.NewValue != null)
            {
                component.DefaultSelectedIndex = (int)args.NewValue;
            }
        }
        public int DefaultSelectedIndex { get; set; }

        public static readonly DependencyProperty IsCheckedproperty = DependencyProperty.Register(
      "IsChecked", typeof(bool), typeof(ROGRadioButtonModule),
      new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChangedEvent)));
        private static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRadioButtonModule component = dependencyObject as ROGRadioButtonModule;
            if (component != null && args.NewValue != null)
            {
                component.IsChecked = (bool)args.NewValue;
            }
        }
        /// <summary>
        /// Writes with SetCurrentValue, which changes the value without replacing a binding on it,
        /// then mirrors it into the inner button once that exists. An equal value raises no
        /// callback, so the round trip through IsCheckedChangedEvent and the inner button's events
        /// stops after one pass.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedproperty);
            }
            set
            {
                SetCurrentValue(IsCheckedproperty, value);
                if (g_RadioButton != null) g_RadioButton.IsChecked = value;
            }
        }

        /// <summary>
        /// Created in Loaded and not placed in the visual tree here. It is null before the first
        /// Loaded, and each later Loaded replaces it with a new one.
        /// </summary>
        private RadioButton g_RadioButton;

        public ROGRadioButtonModule()
        {
            InitializeComponent();
        }
        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            g_RadioButton = new RadioButton();
            g_RadioButton.GroupName = GroupName;
            // The state is copied before Checked is subscribed, so this first assignment runs no
            // handler.
            g_RadioButton.IsChecked = IsChecked;

            NormalStatus();
            ROGComponent_ChangeSize();
            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;

            g_RadioButton.Checked += ROGRadioButtonModule_Checked;
            g_RadioButton.Unchecked += ROGRadioButtonModule_Unchecked;
            this.MouseLeftButtonUp += ROGRadioButtonModule_MouseLeftButtonUp;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            g_RadioButton.Checked -= ROGRadioButtonModule_Checked;
            g_RadioButton.Unchecked -= ROGRadioButtonModule_Unchecked;
            this.MouseLeftButtonUp -= ROGRadioButtonModule_MouseLeftButtonUp;
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;
        }

        private void ROGRadioButtonModule_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click only ever checks. The control becomes unchecked only through the inner
            // button's Unchecked event or an IsChecked set from outside.
            if (!IsChecked)
            {
                // Setting the inner button raises its Checked event, and
                // ROGRadioButtonModule_Checked then updates IsChecked and repaints.
                g_RadioButton.IsChecked = true;
            }
        }
     
        private void ROGRadioButtonModule_Unchecked(object sender, RoutedEventArgs e)
        {
            IsChecked = false;
            NormalStatus();
        }

        private void ROGRadioButtonModule_Checked(object sender, RoutedEventArgs e)
        {
            IsChecked = true;
            NormalStatus();
        }

        /// <summary>
        /// Index 0 is normal, 1 is hover and 2 is disabled. ONImage 0 and 1 load the same file, so
        /// a checked control looks unchanged on hover. The static constructor loads all images
        /// once, on first use.
        /// </summary>
        public static class ROGRadioImage
        {
            public static System.Windows.Media.Imaging.BitmapImage[] OFFImage = new System.Windows.Media.Imaging.BitmapImage[3];
            public static System.Windows.Media.Imaging.BitmapImage[] ONImage = new System.Windows.Media.Imaging.BitmapImage[3];

            static ROGRadioImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {
                ONImage[0] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_select.png"));
                ONImage[1] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_select.png"));
                ONImage[2] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_select_disable.png"));

                OFFImage[0] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_normal.png"));
                OFFImage[1] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_hover.png"));
                OFFImage[2] = new System.Windows.Media.Imaging.BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_radiobtn_disable.png"));
            }
        }

        public void ROGComponent_ChangeSize()
        {
            // The image box is sized from the checked image's pixels; a 30-pixel-wide image at
            // WidthScale 1.5 becomes 45 wide. The font size scales with the width factor, not the
            // height factor.
            this.RadioButtonImage.Width = (ROGRadioButtonModule.ROGRadioImage.ONImage[0].PixelWidth * ROGBase.WidthScale);
            this.RadioButtonImage.Height = (ROGRadioButtonModule.ROGRadioImage.ONImage[0].PixelHeight * ROGBase.HeightScale);
            this.Height = DEFAULT_HEIGHT * ROGBase.HeightScale;
            this.FontSize = DEFAULT_FONT_SIZE * ROGBase.WidthScale;
        }


        /// <summary>
        /// Checked shows a red label and the checked image. Unchecked shows a white label.
        /// While the control is disabled the disabled image is shown.
        /// </summary>
        public void NormalStatus()
        {
            if (IsChecked == true)
            {
                DisplayText.Foreground = System.Windows.Media.Brushes.Red;
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.ONImage[0];
            }
            else
            {
                DisplayText.Foreground = System.Windows.Media.Brushes.White;
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.OFFImage[0];
            }
            // This check runs last so the disabled image overrides the one just chosen, while the
            // red or white label colour set above is kept.
            if (!IsEnabled) DisableStatus();
        }

        /// <summary>
        /// Swaps only the image and leaves the label colour as it was.
        /// </summary>
        public void DisableStatus()
        {
            if (IsChecked == true)
            {
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.ONImage[2];
            }
            else
            {
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.OFFImage[2];
            }
        }

        public void HoverStatus()
        {
            if (IsChecked == true)
            {
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.ONImage[1];
            }
            else
            {
                RadioButtonImage.Source = ROGRadioButtonModule.ROGRadioImage.OFFImage[1];
            }
        }


        private void ROGComponent_IsCheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            this.NormalStatus();
        }

        private void ROGComponent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.NormalStatus();
        }

        private void ROGComponent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.HoverStatus();
        }

        protected void ROGComponent_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // NewValue holds the new IsEnabled. Enabling restores both label colour and image
            // through NormalStatus; disabling changes only the image.
            if ((bool)e.NewValue == true)
            {
                this.NormalStatus();
            }
            else
            {
                this.DisableStatus();
            }
        }
    }
}
