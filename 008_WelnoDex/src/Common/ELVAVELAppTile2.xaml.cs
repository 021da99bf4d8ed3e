/*
 * Status tile control that shows an app name, a status text and an icon, where the status and icon
 * shown come from one chosen index into parallel status and icon-path arrays. Callers fill the
 * list and name properties before the control loads. The Loaded handler then builds the icon
 * bitmaps, picks the background image set by tile type, applies the enable state and hooks mouse
 * and size events, and Unloaded detaches them again. Clicking can cycle the index through the
 * status list and raises the click callback. Sizes are fixed base values multiplied by the shared
 * scale factors from ELVAVELBase.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace WelnoDex.Common
{
    public partial class ELVAVELAppTile2 : System.Windows.Controls.UserControl, IBaseAppTile
    {
        /// <summary>
        /// Status strings shown one at a time. Its length bounds SelectIndex, and when it equals
        /// the icon count each status is paired with the icon at the same index.
        /// </summary>
        private string[] g_DisplayStatusList;
        private int g_SelectIndex;
        private string[] g_AppIconListPath;
        private string g_DisplayAppName;
        private string g_DisplayAppStatus;
        /// <summary>
        /// A value of 0 selects the ROGAppTileImage background set; any other value selects
        /// ROGHardwareTileImage.
        /// </summary>
        private int g_AppTileType;
        private string g_AppIconPath;
        /// <summary>
        /// Defaults to enabled. Once the control is loaded, ButtonStatus keeps this in step with
        /// IsEnabled.
        /// </summary>
        private bool g_IsEnable = true;

        /// <summary>
        /// Background brushes indexed by ImageStatus values. They are assigned only in the Loaded
        /// handler when a name is set, so the mouse and enable handlers rely on that having run.
        /// </summary>
        public System.Windows.Media.ImageBrush[] TileBackgroundImage;
        /// <summary>
        /// Bitmaps built in Loaded from AppIconListPath, one per path, with each path appended to
        /// ELVAVELBase.UsedUIResourcePath.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage[] AppIconList;

        public int AppTileKind
        {
            // Constant kind for this tile class, independent of the tile type passed to the
            // constructor.
            get { return 2; }
        }


        public bool IsUWP { get; set; }
        public bool IsEnable
        {
            get { return g_IsEnable; }
            set
            {
                g_IsEnable = value;
                // Before load only the stored flag changes; the Loaded handler applies it to
                // IsEnabled and through ButtonStatus.
                if (this.IsLoaded)
                {
                    this.IsEnabled = g_IsEnable;
                }
            }
        }


        public ELVAVELControlEventHandler ELVAVELAppTileClickEvent { get; set; }

        public int SelectIndex
        {
            get { return g_SelectIndex; }
            set
            {
                // Does nothing while DisplayStatusList is null. An out-of-range value falls back
                // to 0: with three statuses, setting 5 selects index 0. The chosen status then
                // goes through DisplayAppStatus, which refreshes the icon and text if the tile is
                // loaded.
                if (g_DisplayStatusList != null)
                {
                    if (value >= 0 && value < g_DisplayStatusList.Length)
                    {
                        g_SelectIndex = value;
                    }
                    else
                    {
                        g_SelectIndex = 0;
                    }

                    if (g_DisplayStatusList != null)
                    {
                        DisplayAppStatus = g_DisplayStatusList[g_SelectIndex];
                    }
                }
            }
        }

        public string[] DisplayStatusList
        {
            get { return g_DisplayStatusList; }
            set { g_DisplayStatusList = value; }
        }

        public string[] AppIconListPath
        {
            get { return g_AppIconListPath; }
            set { g_AppIconListPath = value; }
        }

        public string DisplayAppName
        {
            get { return g_DisplayAppName; }
            set { g_DisplayAppName = value; }
        }

        public string DisplayAppStatus
        {
            get { return g_DisplayAppStatus; }
            set
            {
                g_DisplayAppStatus = value;
                if (this.IsLoaded)
                {
                    // The icon follows SelectIndex only when there is exactly one icon per status;
                    // otherwise the first icon is shown. For example, two icons with three
                    // statuses always show icon 0.
                    if (AppIconList != null && g_DisplayStatusList != null)
                    {
                        if (AppIconList.Length == g_DisplayStatusList.Length && g_SelectIndex >= 0 && g_SelectIndex < AppIconList.Length)
                        {
                            AppIcon.Source = AppIconList[this.SelectIndex];
                        }
                        else
                        {
                            AppIcon.Source = AppIconList[0];
                        }
                    }
                    // The text shown is the value assigned here, not re-read from the status list.
                    AppStatus.Text = g_DisplayAppStatus;
                }
            }
        }

        public int ApplicaiontID { get; set; }

        public string AppIconPath
        {
            get { return g_AppIconPath; }
            set { g_AppIconPath = value; }
        }
        public bool ClickChangeStatus { get; set; }

        public bool CanClick { get; set; }

        public ELVAVELAppTile2(int AppTileType)
        {
            // The tile type is stored before InitializeComponent and is read only in the Loaded
            // handler.
            g_AppTileType = AppTileType;
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception in this block is caught and ignored, and the later steps inside it are
            // skipped. The size setup after the catch always runs.
            try 
            {
                // Without a name the tile shows only the background at index ImageStatusCount and
                // skips the icon, text, enable and mouse setup.
                if (string.IsNullOrEmpty(g_DisplayAppName))
                {
                    if (this.g_AppTileType == 0)
                    {
                        this.Background = ROGAppTileImage.BackgroundImage[(int)ImageStatus.ImageStatusCount];
                    }
                    else
                    {
                        this.Background = ROGHardwareTileImage.BackgroundImage[(int)ImageStatus.ImageStatusCount];
                    }
                }
                else
                {
                    
                    // Icon bitmaps are rebuilt on each load from the current path list.
                    if (g_AppIconListPath != null && g_AppIconListPath.Length > 0)
                    {
                        AppIconList = new System.Windows.Media.Imaging.BitmapImage[g_AppIconListPath.Length];
                        for (int i = 0; i < g_AppIconListPath.Length; i++)
                        {
                            AppIconList[i] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + g_AppIconListPath[i]));
                        }
                    }
                    if (this.g_AppTileType == 0)
                    {
                        TileBackgroundImage = ROGAppTileImage.BackgroundImage;
                    }
                    else
                    {
                        TileBackgroundImage = ROGHardwareTileImage.BackgroundImage;
                    }

                    // Only the upper bound is checked here; an index past the end of the icon list
                    // shows the first icon.
                    if (g_SelectIndex < AppIconList.Length)
                    {
                        AppIcon.Source = AppIconList[g_SelectIndex];
                    }
                    else
                    {
                        AppIcon.Source = AppIconList[0];
                    }
                    // The status text is read straight from the status list at the stored index,
                    // so the list must hold more than SelectIndex entries when a name is set.
                    AppStatus.Text = g_DisplayStatusList[g_SelectIndex];

                    AppName.Text = g_DisplayAppName;
                    // IsLoaded is already true here, so this pushes the stored flag into
                    // IsEnabled. The change handler is attached only afterwards, so ButtonStatus
                    // is called directly to paint the matching background.
                    this.IsEnable = g_IsEnable;

                    this.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
                    ButtonStatus(g_IsEnable);

                    // Press and release share one handler, which tells them apart by ButtonState.
                    this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                    this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                    this.MouseEnter += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);
                    this.MouseLeave += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);
                }
            }
            catch (Exception)
            {

            }

            // Sizes are applied now and again whenever ELVAVELBase raises its size change event.
            ELVAVELComponent_ChangeSize();

            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }
        private void ELVAVELComponent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover and leave visuals change only for tiles that are both clickable and enabled.
            if (CanClick && this.IsEnabled)
            {
                this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusNormal];
            }
        }

        private void ELVAVELComponent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CanClick && this.IsEnabled)
            {
                this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusHover];
            }
        }

        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With CanClick false, presses and releases change nothing and raise no callback.
            if (CanClick)
            {
                if (e.ButtonState == MouseButtonState.Released)
                {
                    this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusNormal];

                    if (g_DisplayStatusList != null  && ClickChangeStatus)
                    {
                        // Advances cyclically. With three statuses at index 2, the increment gives
                        // 3, which resets to 0 through SelectIndex. The final assignment then
                        // reapplies index 0, refreshing the status and icon.
                        g_SelectIndex++;
                        if (g_SelectIndex >= g_DisplayStatusList.Length)
                        {
                            this.SelectIndex = 0;
                        }
                        this.SelectIndex = g_SelectIndex;
                    }

                    if (ELVAVELAppTileClickEvent != null)
                    {
                        // The callback receives the tile as sender and null as its argument, and
                        // it runs after the status has already advanced.
                        ELVAVELAppTileClickEvent.Invoke(this,null);
                    }
                }
                else
                {
                    this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusPress];
                }
            }
        }



        public void ELVAVELComponent_ChangeSize()
        {
            // Base layout is 210 by 110 scaled, so a WidthScale of 1.5 gives a width of 315. Font
            // size and most horizontal values use WidthScale.
            this.Width = 210 * ELVAVELBase.WidthScale;
            this.Height = 110 * ELVAVELBase.HeightScale;
            System.Windows.Thickness thickness =new Thickness(); 
           
             thickness.Top = 10 * ELVAVELBase.WidthScale;

            // Thickness is a struct, so AppName keeps its own copy with only the top set. The
            // edits below affect only the AppStatus margin.
            AppName.Margin = thickness;
             thickness.Top = 68 * ELVAVELBase.HeightScale;
             thickness.Left = 10 * ELVAVELBase.WidthScale;
            AppStatus.Margin = thickness;
            AppIcon.Height = 64 * ELVAVELBase.WidthScale;
            AppIcon.Width = 60 * ELVAVELBase.HeightScale;
            AppStatus.Width = 180 * ELVAVELBase.WidthScale;
            AppStatus.Height = 35 * ELVAVELBase.HeightScale;
            AppName.FontSize = AppStatus.FontSize = 18 * ELVAVELBase.WidthScale;
            AppName.MaxWidth = 120 * ELVAVELBase.WidthScale;
        }
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonStatus((bool)e.NewValue);
        }

        private void ButtonStatus(bool IsEnableTileStatus)
        {
            // Also writes g_IsEnable, so changes made directly to IsEnabled show up in IsEnable.
            // Enabled tiles use the normal background at full opacity; disabled ones use the
            // disable background at 0.6 opacity.
            g_IsEnable = IsEnableTileStatus;
            if (IsEnableTileStatus)
            {
                this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusNormal];
                this.Opacity = 1.0;
            }
            else
            {
                this.Background = TileBackgroundImage[(int)ImageStatus.ImageStatusDisable];
                this.Opacity = 0.6;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing new delegate instances detaches the originals, because delegates with the
            // same target and method compare equal. Removing handlers that were never attached, as
            // for a nameless tile, has no effect. Loaded attaches them again if the tile is shown
            // again.
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
            this.IsEnabledChanged -= new System.Windows.DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            this.MouseEnter -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);
            this.MouseLeave -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);
        }
    }
}
