/*
 * Provides two bordered WPF windows that host a content control inside a grid named Level5, plus
 * two horizontal progress bars, all sized by the scale factors on ROGBase. Each window loads its
 * images on Loaded, takes content through SetWindowContent, and rebuilds its nested grids, lines
 * and shapes in ComputeWindowSize whenever Level5 changes size. The popup window also asks the
 * hosted content's CanCloseWindow before closing. ROGPopupWindowContent is an abstract UserControl
 * base that stores a requested content size and offers empty overridable hooks. The bars keep a
 * 0-to-1 Percentage, turn it into the width and color of a filled rectangle with a thin white tip,
 * and follow the static ROGBase size-change event between Loaded and Unloaded.
 */
using ROGDialogResource.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using TorvoTix;

namespace WelnoDex
{
    namespace Common
    {
        public partial class ROGDialogWindow : Window
        {
            /// <summary>
            /// Read only once, in Window_Loaded, so it must be set before the window loads; a later
            /// change does not reach the button.
            /// </summary>
            public Visibility CloseButtonVisibility { get; set; }
            /// <summary>
            /// Start values of 500 by 300. SetWindowContent copies the content's size into these,
            /// Level5_SizeChanged overwrites them with the measured size, and ComputeWindowSize
            /// turns them into the layout.
            /// </summary>
            double ContentWidth = 500;
            double ContentHeight = 300;
            public ROGDialogWindow()
            {
                // Set before InitializeComponent, so the close button stays hidden unless the
                // caller assigns another value before Loaded.
                this.CloseButtonVisibility = Visibility.Hidden;
                InitializeComponent();
            }

            private void Window_Loaded(object sender, RoutedEventArgs e)
            {
                this.CloseWindowButton.Visibility = CloseButtonVisibility;
                // The resource path and file name are joined as plain text. The single-string Uri
                // constructor only accepts an absolute URI, so UsedUIResourcePath must produce
                // one.
                MaskImage.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bg_overlay.png"));
                // Subscribing here rather than in the constructor means resizing starts only once
                // the window is loaded. UserControl_Unloaded removes the same handler; the two
                // delegates compare equal because they have the same target and method.
                Level5.SizeChanged += new SizeChangedEventHandler(Level5_SizeChanged);
            }
            private void UserControl_Unloaded(object sender, RoutedEventArgs e)
            {
                Level5.SizeChanged -= new SizeChangedEventHandler(Level5_SizeChanged);
            }
            private void Level5_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                // Only Level5 is subscribed, so the sender is that grid.
                Grid content = sender as Grid;
                // ComputeWindowSize assigns Level5.Width and Height from the stored fields. A
                // layout pass that lands on exactly those values fails both tests, so it does not
                // trigger another recompute. Any other measured size is copied back into the
                // fields and the outer grids are rebuilt around it.
                if (content.ActualWidth != ContentWidth || content.ActualHeight != content.Height)
                {
                    ContentWidth = content.ActualWidth;
                    ContentHeight = content.ActualHeight;
                    ComputeWindowSize();
                }
            }


            private void closewindow_MouseLeftButton(object sender, MouseButtonEventArgs e)
            {
                Close();
            }

            /// <summary>
            /// Renders the given grid at 96 DPI into a bitmap of its ActualWidth by ActualHeight,
            /// truncated to whole pixels. The bitmap is shown in BlurredImage under a Gaussian blur
            /// of radius 10. A null grid leaves the current image and effect unchanged.
            /// </summary>
            public void SetBlurredBackground(Grid window)
            {
                if (window == null) return;
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)window.ActualWidth, (int)window.ActualHeight, 96, 96, PixelFormats.Default);
                rtb.Render(window);
                System.Windows.Media.Effects.BlurEffect be = new System.Windows.Media.Effects.BlurEffect();
                be.Radius = 10;
                be.KernelType = System.Windows.Media.Effects.KernelType.Gaussian;
                this.BlurredImage.Effect = be;
                this.BlurredImage.Source = rtb;
            }

            private void PopupWindows_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
            }

            /// <summary>
            /// The content's reported size replaces the defaults exactly, with no minimum. Layout
            /// is not recomputed here; that happens when Level5 raises SizeChanged after the child
            /// is added. Content that is not a UserControl becomes null in the cast and is passed
            /// to Children.Add as null.
            /// </summary>
            public void SetWindowContent(IROGPopupWindowContent content)
            {
                ContentWidth = content.getContentWidth();
                ContentHeight = content.getContentHeight();
                if (ELVAVELWindowStatusButton.IsWindowModel)
                {
                    this.WindowBorder.Visibility = Visibility.Visible;
                }
                this.Level5.Children.Add(content as UserControl);
            }

            /// <summary>
            /// Returns the first child of Level5, but only when it implements
            /// IROGPopupWindowContent; otherwise it returns null. Any exception while reading the
            /// children is swallowed and also gives null.
            /// </summary>
            public IROGPopupWindowContent GetWindowContent()
            {
                try
                {
                    if (this.Level5.Children.Count > 0)
                    {
                        return this.Level5.Children[0] as IROGPopupWindowContent;
                    }
                }
                catch
                {

                }
                return null;
            }

            /// <summary>
            /// Builds the frame outward from the content. For example, at scale 1 with 500 by 300
            /// content, Level5 is 500x300. Level3 is 500x325 with a top margin of 15, and
            /// BottonRect is 25 high. Level2 is 500x340, and DecoratorLine ends at x = 500.
            /// </summary>
            public void ComputeWindowSize()
            {
                Thickness mytick = new Thickness();
                Level5.Width = ContentWidth;
                Level5.Height = ContentHeight;
                Level3.Width = Level5.Width;
                Level3.Height = Level5.Height + global::ROGDialogResource.Common.ROGBase.HeightScale * 25;
                mytick.Bottom = 0;
                mytick.Right = 0;
                mytick.Top = global::ROGDialogResource.Common.ROGBase.HeightScale * 15;
                Level3.Margin = mytick;
                this.BottonRect.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 25;
                DecoratorLine.X2 = Level2.Width = Level3.Width;
                // The extra 15 is multiplied by WidthScale, not HeightScale.
                Level2.Height = Level3.Height + 15 * ROGBase.WidthScale;
            }
        }
        public partial class ROGPopupWindow : Window
        {
            /// <summary>
            /// A plain field whose default is Visibility.Visible, the enum's zero value, because
            /// the constructor never assigns it. It is read only in Window_Loaded.
            /// </summary>
            public Visibility CloseButtonVisibility;
            double ContentWidth = 500;
            double ContentHeight = 300;
            public ROGPopupWindow()
            {
                InitializeComponent();
            }

            private void Window_Loaded(object sender, RoutedEventArgs e)
            {
                this.CloseWindowButton.Visibility = CloseButtonVisibility;
                LeftTopDecorator.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_popup_left_ornament.png"));
                RightBottomDecorator.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_popup_right_ornament.png"));
                MaskImage.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bg_overlay.png"));
                // The handler is attached only when the window loads, so content added before that
                // is laid out on the first SizeChanged after loading.
                Level5.SizeChanged += new SizeChangedEventHandler(Level5_SizeChanged);
            }
            private void Level5_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                Grid content = sender as Grid;
                // Same guard as in the dialog: a Level5 size that equals the width and height last
                // assigned by ComputeWindowSize does not start another layout pass.
                if (content.ActualWidth != ContentWidth || content.ActualHeight != content.Height)
                {
                    ContentWidth = content.ActualWidth;
                    ContentHeight = content.ActualHeight;
                    ComputeWindowSize();
                }
            }


            private void closewindow_MouseLeftButton(object sender, MouseButtonEventArgs e)
            {
                // Closing is left to the hosted content; when CanCloseWindow returns false the
                // click is ignored.
                if (this.GetWindowContent().CanCloseWindow())
                    Close();
            }

            public Grid BlureGrid
            {
                // Hands out the Level1 grid, which is the kind of argument SetBlurredBackground
                // takes.
                get { return this.Level1; }
            }

            public void SetBlurredBackground(Grid window)
            {
                if (window == null) return;
                // The bitmap size comes from the grid's explicit Width and Height, not its
                // ActualWidth and ActualHeight, so the grid needs both set.
                RenderTargetBitmap rtb = new RenderTargetBitmap((int)window.Width, (int)window.Height, 96, 96, PixelFormats.Default);
                rtb.Render(window);
                System.Windows.Media.Effects.BlurEffect be = new System.Windows.Media.Effects.BlurEffect();
                be.Radius = 10;
                be.KernelType = System.Windows.Media.Effects.KernelType.Gaussian;
                this.BlurredImage.Effect = be;
                this.BlurredImage.Source = rtb;
            }

            private void PopupWindows_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                // Closes the popup only when the content agrees and the event arguments report the
                // left button as pressed.
                if (this.GetWindowContent().CanCloseWindow() && e.ButtonState == MouseButtonState.Pressed)
                {
                    this.Close();
                }
            }

            /// <summary>
            /// 500 by 300 act as a minimum here. For example, content reporting 400x350 leaves the
            /// width at 500 and sets the height to 350. As in the dialog, layout follows from
            /// Level5's SizeChanged.
            /// </summary>
            public void SetWindowContent(IROGPopupWindowContent content)
            {
                if (content.getContentWidth() > 500)
                {
                    ContentWidth = content.getContentWidth();
                }
                if (content.getContentHeight() > 300)
                {
                    ContentHeight = content.getContentHeight();
                }
                if (ELVAVELWindowStatusButton.IsWindowModel)
                {
                    this.WindowBorder.Visibility = Visibility.Visible;
                }

                this.Level5.Children.Add(content as UserControl);
            }

            public IROGPopupWindowContent GetWindowContent()
            {
                if (this.Level5.Children.Count > 0)
                {
                    return this.Level5.Children[0] as IROGPopupWindowContent;
                }
                return null;
            }

            public void ComputeWindowSize()
            {
                // Thickness is a struct, so each Margin assignment below stores a copy. This lets
                // one variable be reused, but fields not reset keep their earlier values. For
                // example, Point1's margin keeps the Left and Top set for Level3.
                Thickness mytick = new Thickness();

                // Both ornaments share one scaled width of 6 units, which is also used as Level3's
                // left margin and added twice to Level2's width.
                this.RightBottomDecorator.Width = this.LeftTopDecorator.Width = (global::ROGDialogResource.Common.ROGBase.WidthScale * 6);
                this.LeftTopDecorator.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 150;
                this.RightBottomDecorator.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 150;
                this.PopupWindowTitleName.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 150;
                PopupWindowTitleName.LetterSpacing = global::ROGDialogResource.Common.ROGBase.WidthScale * 5;
                Level5.Width = ContentWidth;
                Level5.Height = ContentHeight;
                mytick.Left = global::ROGDialogResource.Common.ROGBase.WidthScale * 25;
                mytick.Top = global::ROGDialogResource.Common.ROGBase.HeightScale * 75;
                Level5.Margin = mytick;
                // The content gets 75 extra units of width and 125 of height around it. At scale
                // 1, 500x300 content gives a Level3 of 575x425, with Level5 offset 25 from the
                // left and 75 from the top.
                Level3.Width = Level5.Width + global::ROGDialogResource.Common.ROGBase.WidthScale * 75;
                Level3.Height = Level5.Height + global::ROGDialogResource.Common.ROGBase.HeightScale * 125;
                mytick.Bottom = 0;
                mytick.Right = 0;
                mytick.Left = this.LeftTopDecorator.Width;
                mytick.Top = global::ROGDialogResource.Common.ROGBase.HeightScale * 15;
                Level3.Margin = mytick;

                // The guide lines are centered on the window. X1 and X2 are set equal so each line
                // is vertical, and Level3 spans from (Width - 575)/2 to (Width + 575)/2 at scale
                // 1. The horizontal pair is shifted down by half of Level3's top margin.
                VerticalLine1.X1 = VerticalLine1.X2 = (this.Width - Level3.Width) * 0.5d;
                VerticalLine2.X1 = VerticalLine2.X2 = (this.Width + Level3.Width) * 0.5d;
                HorizontalLine1.Y1 = HorizontalLine1.Y2 = (this.Height - Level3.Height + mytick.Top) * 0.5d;
                HorizontalLine2.Y1 = HorizontalLine2.Y2 = (this.Height + Level3.Height + mytick.Top) * 0.5d;
                // Shows each corner's coordinates with one decimal, for example "(100.0,50.0)".
                Point1.Content = string.Format("({0:N1},{1:N1})", VerticalLine1.X1, HorizontalLine1.Y1);
                Point2.Content = string.Format("({0:N1},{1:N1})", VerticalLine2.X1, HorizontalLine2.Y1);
                // Point1 keeps Left and Top from the Level3 margin above; only Right and Bottom
                // are replaced here.
                mytick.Right = VerticalLine2.X2 + 10 * global::ROGDialogResource.Common.ROGBase.WidthScale;
                mytick.Bottom = HorizontalLine2.Y2 - 10 * global::ROGDialogResource.Common.ROGBase.HeightScale;
                Point1.Margin = mytick;
                // Point2 starts from zero on the right and bottom and is placed 10 scaled units
                // right of and below the lower-right corner.
                mytick.Right = mytick.Bottom = 0;
                mytick.Left = VerticalLine2.X1 + 10 * global::ROGDialogResource.Common.ROGBase.WidthScale;
                mytick.Top = HorizontalLine2.Y2 + 10 * global::ROGDialogResource.Common.ROGBase.HeightScale;
                Point2.Margin = mytick;

                double fontsize = 20 * ROGBase.WidthScale;
                PopupWindowTitleName.FontSize = fontsize;
                Point1.FontSize = fontsize;
                Point2.FontSize = fontsize;

                // Outlines the title banner across Level3's width. At scale 1 with Level3 575
                // wide, vertical1 is 375. The points run (0,0), (575,0), (575,50), (375,50),
                // (350,75), (0,75), so the lower edge steps down 25 units along a slant.
                PointCollection myPointCollection = new PointCollection();
                double vertical1;
                vertical1 = Level3.Width - 200 * ROGBase.WidthScale;
                myPointCollection.Add(new System.Windows.Point(0, 0));
                myPointCollection.Add(new System.Windows.Point(Level3.Width, 0));
                myPointCollection.Add(new System.Windows.Point(Level3.Width, 50 * ROGBase.HeightScale));
                myPointCollection.Add(new System.Windows.Point(vertical1, 50 * ROGBase.HeightScale));
                myPointCollection.Add(new System.Windows.Point(vertical1 - 25 * ROGBase.WidthScale, 75 * ROGBase.HeightScale));
                myPointCollection.Add(new System.Windows.Point(0, 75 * ROGBase.HeightScale));
                this.PopupWindowTitle.Points = myPointCollection;

                this.BottonRect.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 25;
                // This second assignment is the height the title has once the method finishes.
                this.PopupWindowTitleName.Height = global::ROGDialogResource.Common.ROGBase.HeightScale * 50;
                // Right and Bottom are still zero from Point2's margin, so only Left and Top
                // matter for the title.
                mytick.Left = global::ROGDialogResource.Common.ROGBase.WidthScale * 25;
                mytick.Top = global::ROGDialogResource.Common.ROGBase.HeightScale * 20;
                PopupWindowTitleName.Margin = mytick;
                mytick.Top = global::ROGDialogResource.Common.ROGBase.HeightScale * 15;
                mytick.Left = 0;
                LeftTopDecorator.Margin = mytick;
                // Level2 wraps Level3 and both ornaments. At scale 1 that is 575 + 6 + 6 = 587
                // wide and 425 + 15 = 440 high.
                DecoratorLine.X2 = Level2.Width = Level3.Width + this.LeftTopDecorator.Width + this.RightBottomDecorator.Width;
                Level2.Height = Level3.Height + 15 * ROGBase.WidthScale;
            }
        }

        /// <summary>
        /// Holds the content size given at construction in two public fields. CloseWindowEvent and
        /// ContentWindowScale do nothing unless a subclass overrides them.
        /// </summary>
        public abstract class ROGPopupWindowContent : UserControl
        {
            public double ContentWidth;
            public double ContentHeight;
            public ROGPopupWindowContent(double ContentWidth, double ContentHeight)
            {
                this.ContentHeight = ContentHeight;
                this.ContentWidth = ContentWidth;
            }

            public virtual void CloseWindowEvent()
            {

            }

            public virtual void ContentWindowScale(double ScaleWidth, double ScaleHeight)
            { 
            }
        }

      
        /// <summary>
        /// ROGRectangleLongProgressBar.xaml 的互動邏輯
        /// </summary>
        public partial class ROGRectangleLongProgressBar : UserControl
        {
            /// <summary>
            /// Setting this dependency property runs PercentageChangedEvent, which forwards the new
            /// value to the CLR Percentage property below. That property stores it in g_Percentage
            /// without calling SetValue.
            /// </summary>
            public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register("Percentage", typeof(double), typeof(ROGRectangleLongProgressBar), new PropertyMetadata(0.00, PercentageChangedEvent));
            private double g_Percentage;
            /// <summary>
            /// Shared by every instance and indexed through the ProgressBarColorIndex values.
            /// </summary>
            private static SolidColorBrush[] ColorList = new SolidColorBrush[]
                                                    {
                                                        new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 207, 10, 44)),
                                                        Brushes.White,
                                                        new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 8, 255, 240))
                                                    };

            private static double DEFAULT_RECTANGLE_HEIGHT = 20;
            private static double DEFAULT_WHITE_RECTANGLE_WIDTH = 2;

            #region UILibrary

            /// <summary>
            /// The static constructor runs on first access to BackgroundImage2, in the first bar's
            /// Loaded handler. The frame image is then loaded once and shared, and later changes to
            /// UsedUIResourcePath do not reach it.
            /// </summary>
            private static class ROGRectangleLongProgressBarImage
            {
                static ROGRectangleLongProgressBarImage()
                {
                    LoadUILibrary();
                }

                private static void LoadUILibrary()
                {
                    BackgroundImage2 = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bar_frame_long.png"));
                }

                public static BitmapImage BackgroundImage2;
            }

            #endregion

            private static void PercentageChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
            {
                ROGRectangleLongProgressBar component = dependencyObject as ROGRectangleLongProgressBar;
                if ((component != null) && (args.NewValue != null))
                {
                    // The cast is safe because the property is registered as double.
                    component.Percentage = (double)args.NewValue;
                }
            }

            public double Percentage
            {
                set
                {
                    // Values outside 0 to 1 are dropped without error, leaving the previous
                    // percentage. For example, 1.2 is ignored and 1.0 is accepted.
                    if ((value < 0) || (value > 1.00))
                        return;

                    g_Percentage = value;
                    // Before initialization the child rectangles may not exist yet, so the value
                    // is only stored. The Loaded handler's resize then draws it.
                    if (this.IsInitialized)
                        ChangeDisplayValue();

                }
                get { return g_Percentage; }
            }

            public ROGRectangleLongProgressBar()
            {
                InitializeComponent();
            }

            public int ProgressBarType { get; set; }
            public double Threshold { get; set; }

            /// <summary>
            /// In threshold mode the result is the brush at PROGRESS_BAR_RED once g_Percentage
            /// reaches Threshold, and plain white below it. The comparison uses &gt;=, so 0.8
            /// against a threshold of 0.8 gives the red-index brush. Any other ProgressBarType
            /// gives white.
            /// </summary>
            public Brush DisplayValueColor
            {
                get
                {
                    if (ProgressBarType == (int)ROGProgressBarColorType.COLOR_BY_THRESHOLD)
                    {
                        if (g_Percentage >= Threshold)
                            return ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_RED];
                        else
                            return Brushes.White;
                    }
                    else
                        return Brushes.White;
                }
            }

            public void AdjustProgressColor()
            {
                // ProgressBarType is an int, so it is compared with the enum value cast to int.
                if (ProgressBarType == (int)ROGProgressBarColorType.COLOR_BY_THRESHOLD)
                {
                    if (g_Percentage >= Threshold)
                    {
                        ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_RED];
                    }
                    else
                    {
                        ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_WHITE];
                    }
                }
                else
                {
                    ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_WHITE];
                }

            }
            /********************************************************
             *
             * 本地函式
             *
             ********************************************************/

            #region Local Function

            private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
            {
                // Assigns the shared frame image, sizes the bar once, then follows later scale
                // changes. ROGBase's event is static and holds a delegate to this instance until
                // Unloaded removes it.
                ImageBackground.Source = ROGRectangleLongProgressBarImage.BackgroundImage2;
                ROGComponent_ChangeSize(); //呼叫改變解析度的函式
                ROGBase.ROGControlSizeChangeEvent += new global::ROGDialogResource.Common.ROGControlSizeChangeDelegate(this.ROGComponent_ChangeSize);
            }

            private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
            {
                // Without this removal the static event would keep the control reachable and keep
                // resizing it after it leaves the tree.
                ROGBase.ROGControlSizeChangeEvent -= new global::ROGDialogResource.Common.ROGControlSizeChangeDelegate(this.ROGComponent_ChangeSize);
            }

            public void ChangeDisplayValue()
            {
                // The fill width comes from the control's current Width. For example, at
                // WidthScale 1.5 the bar is 675 wide, so 0.5 gives 337.5. The tip is 3, which
                // leaves 334.5 for ColorRect.
                double total_width = (this.Width * Percentage);
                WhiteRect.Width = DEFAULT_WHITE_RECTANGLE_WIDTH * ROGBase.WidthScale;
                ColorRect.Height = DEFAULT_RECTANGLE_HEIGHT * ROGBase.HeightScale;
                // When the total is not wider than the white tip, ColorRect is emptied.
                if (total_width > WhiteRect.Width)
                {
                    ColorRect.Width = total_width - WhiteRect.Width;
                }
                else
                {
                    ColorRect.Width = 0;
                }
                AdjustProgressColor();
            }
            // 改變解析度的函式
            #region ROGComponent_ChangeSize
            public void ROGComponent_ChangeSize()
            {
                // Fixes the bar at 450 by 41 base units times the current scale, then redraws the
                // fill so it matches the new width.
                this.Width = 450 * global::ROGDialogResource.Common.ROGBase.WidthScale;
                this.Height = 41 * global::ROGDialogResource.Common.ROGBase.HeightScale;
                ChangeDisplayValue();
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// ROGRectangleProgressBar.xaml 的互動邏輯
        /// </summary>
        public partial class ROGRectangleProgressBar : UserControl
        {
            /// <summary>
            /// Same forwarding scheme as the long bar: the callback copies the new value into the
            /// CLR Percentage property, which keeps its own g_Percentage field.
            /// </summary>
            public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register("Percentage", typeof(double), typeof(ROGRectangleProgressBar), new PropertyMetadata(0.00, PercentageChangedEvent));
            private double g_Percentage;
            private static SolidColorBrush[] ColorList = new SolidColorBrush[]
                                                    {
                                                        new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 207, 10, 44)),
                                                        Brushes.White,
                                                        new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 8, 255, 240))
                                                    };

            private static double DEFAULT_RECTANGLE_HEIGHT = 20;
            private static double DEFAULT_WHITE_RECTANGLE_WIDTH = 2;

            #region UILibrary

            /// <summary>
            /// Loaded once, on first access to BackgroundImage2, and shared by all instances of
            /// this bar.
            /// </summary>
            private static class ROGRectangleProgressBarImage
            {
                static ROGRectangleProgressBarImage()
                {
                    LoadUILibrary();
                }

                private static void LoadUILibrary()
                {
                    BackgroundImage2 = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bar_frame.png"));
                }

                public static BitmapImage BackgroundImage2;
            }

            #endregion

            private static void PercentageChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
            {
                ROGRectangleProgressBar component = dependencyObject as ROGRectangleProgressBar;
                if ((component != null) && (args.NewValue != null))
                {
                    component.Percentage = (double)args.NewValue;
                }
            }

            public double Percentage
            {
                set
                {
                    // Out-of-range values are ignored and the previous percentage stays in place.
                    if ((value < 0) || (value > 1.00))
                        return;

                    g_Percentage = value;
                    if (this.IsInitialized)
                        ChangeDisplayValue();

                }
                get { return g_Percentage; }
            }

            public int ProgressBarType { get; set; }
            public double Threshold { get; set; }

            /// <summary>
            /// In threshold mode this returns the brush at PROGRESS_BAR_RED or at
            /// PROGRESS_BAR_WHITE, split at Threshold with &gt;=. In any other mode it returns
            /// Brushes.White.
            /// </summary>
            public Brush DisplayValueColor
            {
                get
                {
                    if (ProgressBarType == (int)ROGProgressBarColorType.COLOR_BY_THRESHOLD)
                    {
                        if (g_Percentage >= Threshold)
                            return ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_RED];
                        else
                            return ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_WHITE];
                    }
                    else
                        return Brushes.White;
                }
            }

            /// <summary>
            /// Outside threshold mode the fill uses the PROGRESS_BAR_BLUE entry. The white tip is
            /// refilled on every call whatever the mode.
            /// </summary>
            public void AdjustProgressColor()
            {
                if (ProgressBarType == (int)ROGProgressBarColorType.COLOR_BY_THRESHOLD)
                {
                    if (g_Percentage >= Threshold)
                    {
                        ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_RED];
                    }
                    else
                    {
                        ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_WHITE];
                    }
                }
                else
                {
                    ColorRect.Fill = ColorList[(int)ProgressBarColorIndex.PROGRESS_BAR_BLUE];
                }

                WhiteRect.Fill = Brushes.White;
            }
            public ROGRectangleProgressBar()
            {
                InitializeComponent();
            }

            /********************************************************
             *
             * 本地函式
             *
             ********************************************************/

            #region Local Function

            private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
            {
                // Loads the shared frame, applies the current scale, and subscribes to the static
                // size-change event until Unloaded.
                ImageBackground.Source = ROGRectangleProgressBarImage.BackgroundImage2;
                ROGComponent_ChangeSize(); //呼叫改變解析度的函式
                ROGBase.ROGControlSizeChangeEvent += new global::ROGDialogResource.Common.ROGControlSizeChangeDelegate(this.ROGComponent_ChangeSize);
            }

            private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
            {
                ROGBase.ROGControlSizeChangeEvent -= new global::ROGDialogResource.Common.ROGControlSizeChangeDelegate(this.ROGComponent_ChangeSize);
            }

            /// <summary>
            /// At scale 1 the control is 300 wide, so 0.25 gives 75: the white tip is 2 and
            /// ColorRect is 73. When the total is not wider than the tip, ColorRect is emptied.
            /// </summary>
            public void ChangeDisplayValue()
            {
                double total_width = (this.Width * Percentage);
                WhiteRect.Width = DEFAULT_WHITE_RECTANGLE_WIDTH * ROGBase.WidthScale;
                ColorRect.Height = DEFAULT_RECTANGLE_HEIGHT * ROGBase.HeightScale;
                if (total_width > WhiteRect.Width)
                {
                    ColorRect.Width = total_width - WhiteRect.Width;
                }
                else
                {
                    ColorRect.Width = 0;
                }
                AdjustProgressColor();
            }
            // 改變解析度的函式
            #region ROGComponent_ChangeSize
            public void ROGComponent_ChangeSize()
            {
                // At WidthScale 2 the bar becomes 600 wide and the white tip 4 wide. A percentage
                // of 0.25 then gives a ColorRect of 150 - 4 = 146.
                this.Width = 300 * global::ROGDialogResource.Common.ROGBase.WidthScale;
                this.Height = 40 * global::ROGDialogResource.Common.ROGBase.HeightScale;
                ChangeDisplayValue();
            }
            #endregion
            #endregion
        }
    }
}
