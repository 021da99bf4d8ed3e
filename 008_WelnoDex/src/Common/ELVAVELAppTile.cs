/*
 * Shows a scalable picture tile with an icon, a name and a status line over a background brush
 * taken from an indexed set, and raises a click callback when clicking is allowed. The constructor
 * fixes which shared brush set applies. The Loaded handler reads the name, icon path and status
 * stored beforehand, attaches the mouse and enable handlers and sizes the tile, and Unloaded
 * detaches them again. A tile whose display name is null or empty at load time shows only brush
 * slot 4 and gets no mouse or enable handlers. Size follows ELVAVELBase's shared scale factors
 * through its static resize event.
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
    /// ELVAVELAppTile.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELAppTile : UserControl, IBaseAppTile
    {
        //DisplayAppName
        private String g_DisplayAppName = null;

        /// <summary>
        /// Read only once, in the Loaded handler, so setting it later changes neither the shown
        /// name nor whether the tile gets its handlers.
        /// </summary>
        public String DisplayAppName
        {
            get { return g_DisplayAppName; }
            set
            {
                g_DisplayAppName = value;
            }
        }


        //DisplayAppStatus
        private String g_DisplayAppStatus = null;
        /// <summary>
        /// Before loading the value is only stored, and the Loaded handler copies it into the text
        /// block; after loading the setter writes it to the text block directly.
        /// </summary>
        public String DisplayAppStatus
        {
            get { return g_DisplayAppStatus; }
            set
            {
                g_DisplayAppStatus = value;
                if (this.IsLoaded)
                {
                    this.AppStatus.Text = this.DisplayAppStatus;
                }
            }
        }

        //DisplayStatusList
        public String[] DisplayStatusList
        {
            get { return null; }
            set
            {

            }
        }


        //ApplicaiontID
        public int ApplicaiontID { get; set; }

        //AppTileKind
        public int AppTileKind 
        {
            get
            {
                return 1;
            }
        }

        //IsUWP
        public bool IsUWP { get; set; }


        //AppTileType
        private int g_AppTileType = 0;
        /// <summary>
        /// The Loaded handler picks the ROGAppTileImage brush set for 0 and the
        /// ROGHardwareTileImage set for any other value, so changing it after load does not affect
        /// brushes already taken.
        /// </summary>
        public int AppTileType
        {
            get { return g_AppTileType; }
            set { g_AppTileType = value; }
        }


        // IsEnable
        private bool g_IsEnable = true;
        /// <summary>
        /// Wraps the WPF IsEnabled property so a value can be set before the tile is loaded. Once
        /// loaded, writing it changes IsEnabled, which raises the IsEnabledChanged handler that
        /// repaints the tile.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return g_IsEnable;
            }
            set
            {
                g_IsEnable = value;
                if (this.IsLoaded)
                {
                    this.IsEnabled = g_IsEnable;
                }
            }
        }



        //AppTile Click Event
        public ELVAVELControlEventHandler ELVAVELAppTileClickEvent { get; set; }

        // AppIconPath
        private String g_AppIconPath = null;
        public String AppIconPath
        {
            get { return g_AppIconPath; }
            set { g_AppIconPath = value; }
        }

        // AppIconListPath
        public String[] AppIconListPath { get; set; }


        // PCfg Source
        public ImageBrush[] TileBackgroundImage;


        //Select Index
        public int SelectIndex
        {
            get
            {
                return -1;
            }
            set
            {

            }
        }

        /// <summary>
        /// Defaults to false, so hover, press and click handling stay inert until a caller turns it
        /// on.
        /// </summary>
        public bool CanClick { get; set; } = false;

        public bool ClickChangeStatus {get;set;}

        /// <summary>
        /// The type is stored before InitializeComponent, so it is fixed before the Loaded handler
        /// chooses a brush set.
        /// </summary>
        public ELVAVELAppTile(int AppTileType)
        {
            g_AppTileType = AppTileType;
            this.InitializeComponent();
        }



        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // With no name the tile is a blank placeholder: only slot 4 of the chosen set is
                // shown, TileBackgroundImage stays unassigned and none of the handlers below are
                // attached.
                if (String.IsNullOrEmpty(this.g_DisplayAppName))
                {
                    if (g_AppTileType == 0)
                    {
                        this.Background = ROGAppTileImage.BackgroundImage[4];
                    }
                    else
                    {
                        this.Background = ROGHardwareTileImage.BackgroundImage[4];
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(this.AppIconPath))
                    {
                        // The icon URI is the resolution-specific root from ELVAVELBase followed
                        // by the relative path. A malformed result throws into the catch below,
                        // which skips the rest of this setup.
                        this.AppIcon.Source = new BitmapImage(
                            new Uri(ELVAVELBase.UsedUIResourcePath + this.AppIconPath)
                          );
                    }

                    if (g_AppTileType == 0)
                    {
                        this.TileBackgroundImage = ROGAppTileImage.BackgroundImage;
                    }
                    else
                    {
                        this.TileBackgroundImage = ROGHardwareTileImage.BackgroundImage;
                    }

                    //刷字
                    AppStatus.Text = this.DisplayAppStatus;
                    AppName.Text = this.g_DisplayAppName;

                    //靜態
                    this.IsEnable = this.g_IsEnable;
                    // The IsEnable assignment above runs before this subscription, so it cannot
                    // trigger the repaint. ButtonStatus is therefore called directly to draw the
                    // starting enabled or disabled brush.
                    this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(this.ELVAVELComponent_IsEnabledChanged);
                    this.ButtonStatus(g_IsEnable);

                    //事件
                    this.MouseLeftButtonDown += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);
                    // Press and release share one handler, which tells them apart by ButtonState.
                    this.MouseLeftButtonUp += new MouseButtonEventHandler(this.ELVAVELComponent_MouseLeftButtonStatus);
                    this.MouseEnter += new MouseEventHandler(this.ELVAVELComponent_MouseEnter);
                    this.MouseLeave += new MouseEventHandler(this.ELVAVELComponent_MouseLeave);

                }//if else US NUll

            }
            catch (Exception)
            {
            }

            // Runs even when the setup above failed or was skipped, so the tile still gets its
            // scaled size. The static subscription keeps it resized whenever the shared scales
            // change, until Unloaded removes it.
            this.ELVAVELComponent_ChangeSize();
            ELVAVELBase.ELVAVELControlSizeChangeEvent += this.ELVAVELComponent_ChangeSize;

        }

        /// <summary>
        /// Multiplies fixed design sizes by ELVAVELBase.WidthScale and HeightScale. For example,
        /// with both at 1.5 the tile becomes 315 by 165 and the font size becomes 27.
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {

            this.Width = 210 * ELVAVELBase.WidthScale;
            this.Height = 110 * ELVAVELBase.HeightScale;

            //AppName文字
            Thickness a = new Thickness();
            a.Top = 10 * ELVAVELBase.WidthScale;
            AppName.Margin = a;

            //AppStatus文字
            a.Top = 68 * ELVAVELBase.HeightScale;
            // The same Thickness is reused, and since it is a struct each assignment copies it.
            // AppName got only the top margin, while AppStatus gets the new top plus this left
            // margin.
            a.Left = 10 * ELVAVELBase.WidthScale;
            AppStatus.Margin = a;

            //大小
            AppIcon.Height = 64 * ELVAVELBase.WidthScale;
            AppIcon.Width = 60  * ELVAVELBase.HeightScale;
            AppStatus.Width = 180 * ELVAVELBase.WidthScale;
            AppStatus.Height = 35 * ELVAVELBase.HeightScale;
            AppName.FontSize = AppStatus.FontSize =  18 * ELVAVELBase.WidthScale;
            AppName.MaxWidth = 120 * ELVAVELBase.WidthScale;
        }
        /// <summary>
        /// Fires only after the Loaded handler has subscribed it, which is how IsEnable writes and
        /// direct IsEnabled changes after load reach ButtonStatus.
        /// </summary>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ButtonStatus((Boolean)e.NewValue);
        }

        /// <summary>
        /// Writes the backing field instead of IsEnable, so repainting does not set IsEnabled
        /// again. An enabled tile gets slot 0 at full opacity; a disabled one gets slot 3 with its
        /// text at 0.6. This needs TileBackgroundImage to have been set in the Loaded handler.
        /// </summary>
        private void ButtonStatus(Boolean IsEnableTileStatus)
        {
            g_IsEnable = IsEnableTileStatus;
            if (IsEnableTileStatus)
            {
                this.Background = this.TileBackgroundImage[0];
                AppStatus.Opacity = 1;
                AppName.Opacity = 1;
            }
            else
            {
                this.Background = this.TileBackgroundImage[3];
                AppStatus.Opacity = 0.6;
                AppName.Opacity = 0.6;
            }
        }

        /// <summary>
        /// Leaving restores slot 0 and entering shows slot 1, but only for tiles that are clickable
        /// and enabled.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            if ((CanClick) && this.IsEnabled)
            {
                this.Background = this.TileBackgroundImage[0];
            }

        }

        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((CanClick) && this.IsEnabled)
            {
                this.Background = this.TileBackgroundImage[1];
            
            }
        }

        /// <summary>
        /// A press shows slot 2. A release over the tile shows slot 0 and then invokes
        /// ELVAVELAppTileClickEvent with this tile and null arguments, so the callback runs on
        /// release, not on press.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (CanClick)
            {
                if (e.ButtonState == MouseButtonState.Released)
                {
                    this.Background = this.TileBackgroundImage[0];
                    //按下事件
                    if (ELVAVELAppTileClickEvent != null)
                    {
                        ELVAVELAppTileClickEvent(this, null);
                    }
                }
                else
                {
                    this.Background = this.TileBackgroundImage[2];
                }
            }
        }

        /// <summary>
        /// Removing the static resize subscription matters most, because ELVAVELBase holds the
        /// delegate and would otherwise keep the tile referenced and keep resizing it. The mouse
        /// and enable handlers are detached so that a later Loaded, which attaches them again, does
        /// not double them.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= this.ELVAVELComponent_ChangeSize;

            //不需要再用的事件移除
            this.MouseLeftButtonDown -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter -= this.ELVAVELComponent_MouseEnter;
            this.MouseLeave -= this.ELVAVELComponent_MouseLeave;
            this.IsEnabledChanged -= this.ELVAVELComponent_IsEnabledChanged;
        }
    }
}
