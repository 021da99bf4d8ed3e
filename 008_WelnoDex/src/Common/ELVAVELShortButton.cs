/*
 * Shows a fixed-size picture button with a text label over a background image that changes for
 * hover, press and disabled states. Its four images are loaded once into a static array that all
 * instances share. The Loaded handler paints the enabled or disabled look, scales the button and
 * attaches the mouse, enable and resize handlers, and Unloaded removes them. The label text passes
 * from the DisplayText property into the child Message element.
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
    /// ELVAVELShortButton.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELShortButton : UserControl
    {
        /// <summary>
        /// Loaded once on first use, from whatever root ELVAVELBase chose at that moment. Slots
        /// are 0 normal, 1 hover, 2 pressed, 3 disabled.
        /// </summary>
        public static class ELVAVELShortButtonImage
        {
            public static BitmapImage[] BackgroundImage = new BitmapImage[4];
            static ELVAVELShortButtonImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {
                BackgroundImage[0] = new BitmapImage(
                  new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_login_normal.png")
                );
                BackgroundImage[1] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_login_hover.png")
                );
                BackgroundImage[2] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_login_hover.png")
                );
                BackgroundImage[3] = new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_login_disable.png")
                );
            }
        }

        /// <summary>
        /// Defaults to the empty string. The change callback sends each new value through the CLR
        /// setter into Message.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(String), typeof(ELVAVELShortButton), new PropertyMetadata("",
          DisplayTextChangedEvent));

        /// <summary>
        /// Only non-null values are forwarded, converted with ToString.
        /// </summary>
        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELShortButton elvavelShortButton = dependencyObject as ELVAVELShortButton;
            if ((null != elvavelShortButton) && (null != args.NewValue))
            {
                elvavelShortButton.DisplayText = args.NewValue.ToString();
            }
        }

        private String g_DisplayText = null;
        /// <summary>
        /// The dependency property callback and direct assignments in code both write the backing
        /// field and Message, and the getter returns the field rather than GetValue.
        /// </summary>
        public String DisplayText
        {
           get
            {
                return g_DisplayText;
            }
            set
            {
                g_DisplayText = value;
                this.Message.DisplayText = value;
            }
        }

        /// <summary>
        /// Font size in design units, 20 by default. The applied FontSize is this value times
        /// WidthScale, so 20 at a width scale of 1.5 gives 30. Before load only the field changes,
        /// and ChangeSize applies it later.
        /// </summary>
        private Double g_DisplayTextSize = 20;
        public Double DisplayTextSize
        {
            get { return g_DisplayTextSize; }
            set
            {
                g_DisplayTextSize = value;
                if (this.IsLoaded)
                {
                    this.FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
                }
            }
        }






        /* Public */

        public ELVAVELShortButton()
        {
            this.InitializeComponent();
        }


        /* Private Method */
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // The starting look follows IsEnabled before any handler is attached; later changes
            // arrive through ELVAVELComponent_IsEnabledChanged.
            ButtonStatus(this.IsEnabled);
            ELVAVELComponent_ChangeSize();


            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);

            this.MouseEnter += new MouseEventHandler(this.ELVAVELComponent_MouseEnter);
            this.MouseLeave += new MouseEventHandler(this.ELVAVELComponent_MouseLeave);
            this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ELVAVELComponent_IsEnabledChanged);

            // The static resize subscription keeps the button scaled. Unloaded removes it so that
            // ELVAVELBase stops referencing the control.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += this.ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// Leaving returns to the normal image, or to the disabled image if the button was disabled
        /// in the meantime.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.IsEnabled)
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[0];
            }
            else
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[3];
            }
        }
        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[1];
        }
        /// <summary>
        /// Down and up share this handler: a press shows slot 2 and a release shows slot 0.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[0];
            }
            else
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[2];
            }
        }

        //更改長寬
        public void ELVAVELComponent_ChangeSize()
        {
            // The design size is 185 by 50, so with WidthScale 2 and HeightScale 1.5 it becomes
            // 370 by 75. The font is also rescaled from DisplayTextSize.
            this.Width = 185 * ELVAVELBase.WidthScale;
            this.Height = 50 * ELVAVELBase.HeightScale;
            this.FontSize = g_DisplayTextSize * ELVAVELBase.WidthScale;
        }

        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ButtonStatus((Boolean)e.NewValue);
        }

        /// <summary>
        /// An enabled button shows slot 0 with its label at full opacity; a disabled one shows slot
        /// 3 with its label at half opacity.
        /// </summary>
        private void ButtonStatus(Boolean Status)
        {
            if (Status)
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[0];
                this.Message.Opacity = 1;
            }
            else
            {
                this.BackgroundImage.Source = ELVAVELShortButtonImage.BackgroundImage[3];
                this.Message.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Detaches everything the Loaded handler attached, so a later Loaded, which attaches them
        /// again, does not double the handlers.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= this.ELVAVELComponent_ChangeSize;

            this.MouseLeftButtonDown -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter -= this.ELVAVELComponent_MouseEnter;
            this.MouseLeave -= this.ELVAVELComponent_MouseLeave;
            this.IsEnabledChanged -= this.ELVAVELComponent_IsEnabledChanged;
        }
    }
}
