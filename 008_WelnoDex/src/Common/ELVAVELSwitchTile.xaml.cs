/*
 * Shows an app tile that flips between on and off when clicked, with a background image for the
 * current state and mouse phase and one of two icons. The shared on/off brush sets load once from
 * ELVAVELBase.UsedUIResourcePath on first use of the nested image class. On Loaded the tile loads
 * its icons, wires its mouse and enable handlers, sets its first look and subscribes to the
 * ELVAVELBase scale change; Unloaded removes those subscriptions. A mouse release flips the status
 * and reports the new value through ELVAVELSwitchTileClickEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELSwitchTile.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELSwitchTile : UserControl
    {
        #region Control Template
        //App tiles style
        //normal    : hover     : press     : disable
        public static class ELVAVELSwitchTileImage
        {
            /// <summary>
            /// Both arrays are indexed 0 normal, 1 hover, 2 press, 3 disable, and being static they
            /// are shared by every tile.
            /// </summary>
            public static ImageBrush[] ONImage = new ImageBrush[4];
            public static ImageBrush[] OFFImage = new ImageBrush[4];
            /// <summary>
            /// Fallback background used when a tile has no icon paths or its setup throws.
            /// </summary>
            public static ImageBrush TemplateImage = null;

            /// <summary>
            /// Runs on the first access to any member, so UsedUIResourcePath must hold its final
            /// value by then, and the brushes are not reloaded when it changes.
            /// </summary>
            static ELVAVELSwitchTileImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                ONImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_on_default.png")));
                ONImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_on_hover.png")));
                ONImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_on_press.png")));
                ONImage[3] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_on_disable.png")));

                OFFImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_off_default.png")));
                OFFImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_off_hover.png")));
                OFFImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_off_press.png")));
                OFFImage[3] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_off_disable.png")));

                TemplateImage = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_app_switch_template.png")));
            }
        }
        #endregion

        /// <summary>
        /// Index 0 is the icon for the on state and index 1 for off; a single path leaves the off
        /// icon null, and more than two paths throw inside Loaded.
        /// </summary>
        public ImageSource[] IconImage = new ImageSource[2];
        public ELVAVELControlEventHandler ELVAVELSwitchTileClickEvent;
        public Action<Object> ChangeStatusEvent;
        public ImageBrush[] TileBackgroundImage;

        public int ApplicaiontID
        {
            get;
            set;
        }

        private String g_DisplayAppName;
        public String DisplayAppName
        {
            get
            {
                return g_DisplayAppName;
            }
            set
            {
                g_DisplayAppName = value;
            }
        }

        private bool g_DisplayAppStatus;
        public bool DisplayAppStatus
        {
            get
            {
                return g_DisplayAppStatus;
            }
            set
            {
                // Before the control is loaded only the field changes, and Loaded later applies it
                // through NormalStatus.
                g_DisplayAppStatus = value;
                if (IsLoaded)
                    NormalStatus();
            }
        }

        private string[] g_AppIconPath;
        public string[] AppIconPath
        {
            get
            {
                return g_AppIconPath;
            }
            set
            {
                g_AppIconPath = value;
            }
        }

        /// <summary>
        /// Picks which disable image and icon a disabled tile shows, on when true and off when
        /// false, whatever DisplayAppStatus holds.
        /// </summary>
        public bool DefaultStatusOnDisable
        {
            get;
            set;
        }

        public ELVAVELSwitchTile()
        {
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(Object sender, RoutedEventArgs e)
        {
            try
            {
                // With no icon paths the tile keeps the template look and gets no mouse or enable
                // handlers, so it never toggles.
                if (AppIconPath == null)
                {
                    Background = ELVAVELSwitchTileImage.TemplateImage;
                }
                else
                {
                    for (int i = 0; i < AppIconPath.Length; i++)
                    {
                        IconImage[i] = new BitmapImage(new Uri( ELVAVELBase.UsedUIResourcePath + AppIconPath[i]));
                    }
                    AppName.Text = g_DisplayAppName;
                    AppIcon.Source = IconImage[0];


                    // Press and release share one handler, which tells them apart by ButtonState.
                    MouseLeftButtonDown += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                    MouseLeftButtonUp += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                    MouseEnter += new MouseEventHandler(ELVAVELComponent_MouseEnter);
                    MouseLeave += new MouseEventHandler(ELVAVELComponent_MouseLeave);
                    IsEnabledChanged += new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
                    // NormalStatus sets the image for the current state, then ButtonStatus adds
                    // the enabled or disabled opacity and image on top.
                    NormalStatus();
                    ButtonStatus();
                }
            }
            catch (Exception)
            {
                // A failure while loading icons, such as a bad path or a third path, lands here
                // with the template background, and handlers after the failing step stay
                // unattached.
                Background = ELVAVELSwitchTileImage.TemplateImage;
            }

            // Sizing runs on every path, including the fallbacks, and the subscription keeps it in
            // step with later scale changes.
            ELVAVELComponent_ChangeSize();
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }
        private void ButtonStatus()
        {
            // Enabled tiles return to full opacity and the normal image; disabled ones drop to 0.6
            // opacity and show the disable image.
            if(this.IsEnabled)
            {
                AppIcon.Opacity = 1;
                AppName.Opacity = 1;
                NormalStatus(); return;
            }
            AppName.Opacity = 0.6;
            AppIcon.Opacity = 0.6;
            if (DefaultStatusOnDisable)
            {
                AppIcon.Source = IconImage[0];
                Background = ELVAVELSwitchTileImage.ONImage[3];
                return;
            }
            AppIcon.Source = IconImage[1];
            Background = ELVAVELSwitchTileImage.OFFImage[3];
        }

        private void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonStatus();
        }

        private void UserControl_Unloaded(Object sender, RoutedEventArgs e)
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method; detaching from the static ELVAVELBase event stops it from holding
            // this tile.
            MouseLeftButtonDown -= new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            MouseLeftButtonUp -= new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            MouseEnter -= new MouseEventHandler(ELVAVELComponent_MouseEnter);
            MouseLeave -= new MouseEventHandler(ELVAVELComponent_MouseLeave);
            IsEnabledChanged -= new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void ELVAVELComponent_MouseLeave(Object sender, MouseEventArgs e)
        {
            NormalStatus();
        }

        private void ELVAVELComponent_MouseEnter(Object sender, MouseEventArgs e)
        {
            HoverStatus();
        }

        private void ELVAVELComponent_MouseLeftButtonStatus(Object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                // The field is flipped directly rather than through the property, so NormalStatus
                // runs once here; the handler then gets the new state, e.g. true after an off tile
                // is released.
                g_DisplayAppStatus = !g_DisplayAppStatus;
                NormalStatus();
                if (ELVAVELSwitchTileClickEvent != null)
                    ELVAVELSwitchTileClickEvent.Invoke(this, DisplayAppStatus);
            }
            else
                PressStatus();
        }

        public void ELVAVELComponent_ChangeSize()
        {
            // Base layout is 197 by 112; at WidthScale and HeightScale 1.5 the tile becomes 295.5
            // by 168 with a 27-point name font.
            Width = 197 * ELVAVELBase.WidthScale;
            Height = 112 * ELVAVELBase.HeightScale;

            Thickness _name_margin = new Thickness();
            _name_margin.Top = 8 * ELVAVELBase.HeightScale;
            AppName.Margin = _name_margin;

            AppIcon.Height = 64 * ELVAVELBase.HeightScale;
            AppIcon.Width = 60 * ELVAVELBase.WidthScale;

            AppName.FontSize = 18 * ELVAVELBase.WidthScale;
            AppName.MaxWidth = 120 * ELVAVELBase.WidthScale;
        }

        public void NormalStatus()
        {
            // Does nothing while disabled, so a mouse leave or status change keeps the disable
            // image set by ButtonStatus.
            if(this.IsEnabled)
            {
                if (DisplayAppStatus)
                {
                    AppIcon.Source = IconImage[0];
                    Background = ELVAVELSwitchTileImage.ONImage[0];
                }
                else
                {
                    AppIcon.Source = IconImage[1];
                    Background = ELVAVELSwitchTileImage.OFFImage[0];
                }
            }
        }
        /// <summary>
        /// Unlike NormalStatus, hover and press do not check IsEnabled.
        /// </summary>
        public void HoverStatus()
        {
            if (DisplayAppStatus)
            {
                AppIcon.Source = IconImage[0];
                Background = ELVAVELSwitchTileImage.ONImage[1];
            }
            else
            {
                AppIcon.Source = IconImage[1];
                Background = ELVAVELSwitchTileImage.OFFImage[1];
            }
        }
        public void PressStatus()
        {
            if (DisplayAppStatus)
            {
                AppIcon.Source = IconImage[0];
                Background = ELVAVELSwitchTileImage.ONImage[2];
            }
            else
            {
                AppIcon.Source = IconImage[1];
                Background = ELVAVELSwitchTileImage.OFFImage[2];
            }
        }
    }
}
