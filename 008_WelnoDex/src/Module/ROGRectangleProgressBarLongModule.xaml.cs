/*
 * Draws a labelled horizontal bar over a frame image that is loaded once and shared by all
 * instances, with a coloured fill sized from the ratio of a current value to a maximum. Dependency
 * property callbacks copy bound values into plain CLR properties. The value and maximum setters
 * then call ChangeDisplayValue, which sets the fill width and chooses red or cyan.
 * ROGComponent_ChangeSize scales the control by ROGBase.WidthScale and HeightScale and redraws.
 * Loaded runs it once and subscribes it to ROGBase.ROGControlSizeChangeEvent, and Unloaded
 * unsubscribes it.
 */
using System;
using System.Windows;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using WelnoDex.Common;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    /// <summary>
    /// ROGRectangleProgressBarLongModule.xaml 的互動邏輯
    /// </summary>
    public partial class ROGRectangleProgressBarLongModule : UserControl
    {
        /// <summary>
        /// The static constructor loads the image the first time BackgroundImage2 is read, which
        /// happens in ROGComponent_Loaded.
        /// </summary>
        private static class ROGRectangleLongProgressBarImage
        {
            public static BitmapImage BackgroundImage2;

            static ROGRectangleLongProgressBarImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                // The file name is appended straight to ROGBase.UsedUIResourcePath, so that path
                // must end with a separator and form an absolute URI, or the Uri constructor
                // throws.
                BackgroundImage2 = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bar_frame_long.png"));
            }
        }

        public ROGRectangleProgressBarLongModule()
        {
            InitializeComponent();
        }

        private static SolidColorBrush[] ColorList =
        {
            new SolidColorBrush(Color.FromArgb(255, 207, 10, 44)), //#CF0A2C
			new SolidColorBrush(Color.FromArgb(255, 8, 255, 240))      //#08FFF0
		};

        #region displayValue

        /// <summary>
        /// This is registered as CurrentProgressBarValue. The callback runs only when the
        /// dependency property changes, so assigning the CLR property directly skips the rounding.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("CurrentProgressBarValue", typeof(double), typeof(ROGRectangleProgressBarLongModule),
              new PropertyMetadata(0.0, ProgressBarValueChangedEvent));

        private static void ProgressBarValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarLongModule module = dependencyObject as ROGRectangleProgressBarLongModule;
            if (module != null && args.NewValue != null)
            {
                // This truncates downward at two decimals: 12.349 gives floor(1234.9) / 100 =
                // 12.34, and -0.125 gives floor(-12.5) / 100 = -0.13.
                module.CurrentProgressBarValue = Math.Floor((double)args.NewValue * 100) / 100;
            }
        }

        private double g_ProgressBarValue;
        public double CurrentProgressBarValue
        {
            get
            {
                return g_ProgressBarValue;
            }
            set
            {
                // Exactly 25500 (255 * 100) is stored as the current ProgressBarMaxValue, so the
                // bar draws full and the text reads MAX plus the unit.
                if (value == 255 * 100)
                    g_ProgressBarValue = ProgressBarMaxValue;
                else
                    g_ProgressBarValue = value;
               
                // Before loading only the field changes, and Loaded later shows "0" plus the unit
                // while still drawing the fill from the stored value.
                if (this.IsLoaded)
                {
                    if (value == 255 * 100)
                        Value.Text = "MAX " + DisplayUnit;
                    else
                        Value.Text = g_ProgressBarValue.ToString() + DisplayUnit;
                    this.ChangeDisplayValue();
                }
            }
        }
        #endregion

        #region MaxValue
        public static readonly DependencyProperty MaxValueProperty =
          DependencyProperty.Register("ProgressBarMaxValue", typeof(double), typeof(ROGRectangleProgressBarLongModule),
              new PropertyMetadata(0.0, ProgressBarMaxValueChangedEvent));

        private static void ProgressBarMaxValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarLongModule module = dependencyObject as ROGRectangleProgressBarLongModule;
            if (module != null && args.NewValue != null)
            {
                module.ProgressBarMaxValue = (double)args.NewValue;
            }
        }
        private double g_ProgressBarMaxValue;
        public double ProgressBarMaxValue
        {
            get
            {
                return g_ProgressBarMaxValue;
            }
            set
            {
                g_ProgressBarMaxValue = value;
                // The bar is redrawn on every change of the maximum, even before loading; a zero
                // maximum makes ChangeDisplayValue return early.
                this.ChangeDisplayValue();
            }
        }
        #endregion

        #region DisplayCaption
        public static readonly DependencyProperty DisplayCaptionProperty =
          DependencyProperty.Register("DisplayCaption", typeof(string), typeof(ROGRectangleProgressBarLongModule),
              new PropertyMetadata(string.Empty, DisplayCaptionChangedEvent));

        private static void DisplayCaptionChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarLongModule module = dependencyObject as ROGRectangleProgressBarLongModule;
            if (module != null && args.NewValue != null)
            {
                module.DisplayCaption = args.NewValue.ToString();
            }
        }
        /// <summary>
        /// The caption is read only in ROGComponent_Loaded, so a caption set after loading is
        /// stored but not shown.
        /// </summary>
        public string DisplayCaption { get; set; }
        #endregion

        #region DisplayUnit
        public static readonly DependencyProperty DisplayUnitProperty =
          DependencyProperty.Register("DisplayUnit", typeof(string), typeof(ROGRectangleProgressBarLongModule),
              new PropertyMetadata(string.Empty, DisplayUnitChangedEvent));

        private static void DisplayUnitChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarLongModule module = dependencyObject as ROGRectangleProgressBarLongModule;
            if (module != null && args.NewValue != null)
            {
                module.DisplayUnit = args.NewValue.ToString();
            }
        }

        public string DisplayUnit { get; set; }
        #endregion

        public int ProgressBarType { get; set; }    //0 means Red above Threshold, Cyan below; otherwise always Cyan
        /// <summary>
        /// Threshold is compared with value / maximum, not the raw value: with Threshold 0.8, a
        /// value of 90 against a maximum of 100 gives 0.9, which is red.
        /// </summary>
        public double Threshold { get; set; }

        private static double DEFAULT_RECTANGLE_HEIGHT = 20;
        private static double DEFAULT_WHITE_RECTANGLE_WIDTH = 2;

        private static double DEFAULT_VALUE_FONT_SIZE = 24.0;
        private static double DEFAULT_CAPTION_FONT_SIZE = 18.0;

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            ImageBackground.Source = ROGRectangleLongProgressBarImage.BackgroundImage2;

            Caption.DisplayText = this.DisplayCaption;

            

            this.Value.Text = "0" + this.DisplayUnit;

            ROGComponent_ChangeSize();

            // UserControl_Unloaded removes this handler with a fresh delegate, which matches
            // because delegates for the same method and instance compare equal.
            ROGBase.ROGControlSizeChangeEvent += new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }

        /// <summary>
        /// The base size at scale 1 is 450 by 77, and the value font follows the width scale only.
        /// The redraw at the end is needed because the fill width depends on this.Width.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.Width = 450 * ROGBase.WidthScale;
            this.Height = 77 * ROGBase.HeightScale;

            this.Value.FontSize = ROGRectangleProgressBarLongModule.DEFAULT_VALUE_FONT_SIZE * ROGBase.WidthScale;

            ProgressBarPanel.Height = 41 * ROGBase.HeightScale;

            this.ChangeDisplayValue();
        }

        public void ChangeDisplayValue()
        {
            // Returning here avoids dividing by zero and leaves the bar as it was last drawn.
            if (this.g_ProgressBarMaxValue == 0)
                return;
            
            // At scale 1, a value of 50 against a maximum of 100 gives 0.5, so the fill is 450 *
            // 0.5 = 225 and ColorRect gets 225 - 2 = 223 beside the 2-wide WhiteRect.
            double linearGradientCenter = g_ProgressBarValue / g_ProgressBarMaxValue;
            double colorRectWidth = this.Width * linearGradientCenter;

            WhiteRect.Width = ROGRectangleProgressBarLongModule.DEFAULT_WHITE_RECTANGLE_WIDTH * ROGBase.WidthScale;
            this.ColorRect.Height = ROGRectangleProgressBarLongModule.DEFAULT_RECTANGLE_HEIGHT * ROGBase.HeightScale;

            // A fill no wider than the white tip gives zero rather than a negative width, which
            // WPF rejects.
            if (colorRectWidth > WhiteRect.Width)
                ColorRect.Width = colorRectWidth - WhiteRect.Width;
            else
                ColorRect.Width = 0;

            if (ProgressBarType == 0)
            {
                if (linearGradientCenter >= Threshold)
                {
                    ColorRect.Fill = ColorList[0];
                    Value.Foreground = ColorList[0];
                }
                else
                {
                    ColorRect.Fill = ColorList[1];
                    Value.Foreground = Brushes.White;
                }
            }
            else
            {
                ColorRect.Fill = ColorList[1];
                Value.Foreground = Brushes.White;
            }
        }
    }
}
