/*
 * Implements a scalable button control that draws one of four shared background images behind a
 * text label and switches among them on hover, press, release and enable changes. Its size and
 * font come from ROGBase scale factors, applied when it loads and again whenever
 * ROGBase.ROGControlSizeChangeEvent is raised. Mouse, enable and size handlers are attached in
 * Loaded, and the size subscription is removed in Unloaded. Text flows from the DisplayText
 * dependency property through a callback into the plain property, which forwards it to the inner
 * Message element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ROGDialogResource.Common
{
    #region ROGButton
    /// <summary>
    /// Interaction logic for ROGButton.xaml
    /// </summary>
    public partial class ROGButton : UserControl
    {
        /// <summary>
        /// The change callback copies the new value into a plain field and onto the label. Setting DisplayText in code
        /// does not update this property.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText",
            typeof(string), typeof(ROGButton), new PropertyMetadata("", new PropertyChangedCallback(DisplayTextChangedEvent)));
        private string g_DisplayText;

        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGButton target = dependencyObject as ROGButton;

            if (target != null && args.NewValue != null)
            {
                target.DisplayText = args.NewValue.ToString();
            }
        }

        public string DisplayText
        {
            get
            {
                return this.g_DisplayText;
            }
            set
            {
                // Stores the text and pushes it straight to the inner Message element's own
                // DisplayText, so the shown text follows without a binding.
                this.g_DisplayText = value;
                this.Message.DisplayText = value;
            }
        }

        private double g_DisplayTextSize = 20;
        public double DisplayTextSize
        {
            get
            {
                return this.g_DisplayTextSize;
            }

            set
            {
                this.g_DisplayTextSize = value;
                // Before Loaded only the value is stored, and ROGComponent_ChangeSize applies it
                // when the control loads; with WidthScale 1.5, a size of 20 gives FontSize 30.
                if (this.IsLoaded == true)
                {
                    this.FontSize = this.g_DisplayTextSize * ROGBase.WidthScale;
                }
            }
        }

        public ROGButton()
        {
            InitializeComponent();
        }

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the starting image and label opacity from the current enabled state before any
            // mouse event can change them.
            ButtonStatus(this.IsEnabled);
            ROGComponent_ChangeSize();
            MouseLeftButtonDown += ROGComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp += ROGComponent_MouseLeftButtonStatus;
            MouseEnter += ROGComponent_MouseEnter;
            MouseLeave += ROGComponent_MouseLeave;
            IsEnabledChanged += ROGComponent_IsEnabledChanged;
            ROGBase.ROGControlSizeChangeEvent += new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);

        }
        private void ROGComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.IsEnabled == true)
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[0];
            }
            else
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[3];
            }
        }
        private void ROGComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[1];
        }
        private void ROGComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[0];
            }
            else
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[2];
            }
        }
        /// <summary>
        /// Recomputes size from a 200 by 50 base: with WidthScale 1.5 and HeightScale 1.2 the
        /// button becomes 300 by 60. It is public and parameterless so it matches
        /// ROGControlSizeChangeDelegate.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.Width = 200 * ROGBase.WidthScale;
            this.Height = 50 * ROGBase.HeightScale;
            this.FontSize = this.g_DisplayTextSize * ROGBase.WidthScale;
        }
        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonStatus((bool)e.NewValue);
        }
        /// <summary>
        /// Enabled shows the normal image at full label opacity; disabled shows the disabled image
        /// and halves the label opacity.
        /// </summary>
        private void ButtonStatus(bool Status)
        {
            if (Status == true)
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[0];
                this.Message.Opacity = 1;
            }
            else
            {
                this.BackgroundImage.Source = ROGButtonImage.BackgroundImage[3];
                this.Message.Opacity = 0.5;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //unload ROGControl event
            ROGBase.ROGControlSizeChangeEvent -= new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }
        /// <summary>
        /// Shares one set of four images across all buttons; its static constructor loads them on
        /// first access from whichever folder ROGBase chose, and they are not reloaded if that path
        /// changes later.
        /// </summary>
        public static class ROGButtonImage
        {
            //0 = normal, 1 = hover, 2 = press, 3 = disable
            public static BitmapImage[] BackgroundImage = new BitmapImage[4];
            static ROGButtonImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                BackgroundImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_normal.png", UriKind.Absolute));
                BackgroundImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_hover.png", UriKind.Absolute));
                BackgroundImage[2] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_press.png", UriKind.Absolute));
                BackgroundImage[3] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_disable.png"));
            }
        }
    }
    #endregion
}
