/*
 * Draws a labelled horizontal bar over a shared frame image, with a coloured fill that covers a
 * fraction of the control width. Dependency property callbacks copy bound values into CLR
 * properties. The ProgressBarValue setter shows the raw value with its unit, then replaces the
 * stored value with its fraction of ProgressBarMaxValue and calls ChangeDisplayValue to size and
 * colour the fill. ROGComponent_ChangeSize rescales the control by ROGBase.WidthScale and
 * HeightScale and redraws. Loaded runs it and subscribes it to ROGBase.ROGControlSizeChangeEvent,
 * and Unloaded unsubscribes it.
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
    /// ROGRectangleProgressBarModule.xaml 的互動邏輯
    /// </summary>
    public partial class ROGRectangleProgressBarModule : UserControl
    {
        /// <summary>
        /// The static constructor loads this image on the first read of BackgroundImage2, and an
        /// exception thrown there surfaces as a TypeInitializationException.
        /// </summary>
        private static class ROGRectangleProgressBarImage
        {
            public static BitmapImage BackgroundImage2;

            static ROGRectangleProgressBarImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                BackgroundImage2 = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_bar_frame.png"));
            }
        }

        public ROGRectangleProgressBarModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Index 0 is red, used at or above Threshold, and index 1 is cyan, used otherwise.
        /// </summary>
        private static SolidColorBrush[] ColorList =
        {
            new SolidColorBrush(Color.FromArgb(255, 207, 10, 44)), //#CF0A2C
			new SolidColorBrush(Color.FromArgb(255, 8, 255, 240))      //#08FFF0
		};

        #region displayValue

        /// <summary>
        /// This is registered as ProgressBarValue. Setting the CLR property directly bypasses the
        /// callback and its two-decimal truncation.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("ProgressBarValue", typeof(double), typeof(ROGRectangleProgressBarModule),
              new PropertyMetadata(0.0, ProgressBarValueChangedEvent));

        private static void ProgressBarValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarModule module = dependencyObject as ROGRectangleProgressBarModule;
            if (module != null && args.NewValue != null)
            {
                // Rounding is always downward: 0.456 gives floor(45.6) / 100 = 0.45, and 7.999
                // becomes 7.99.
                module.ProgressBarValue = Math.Floor((double)args.NewValue * 100) / 100;
            }
        }

        private double g_ProgressBarValue;
        public double ProgressBarValue
        {
            get
            {
                return g_ProgressBarValue;
            }
            set
            {
                // Once initialized, the field is overwritten with a fraction below, so the getter
                // returns that fraction rather than the value that was set. Before IsInitialized
                // is true, the raw value stays and neither the text nor the fill changes.
                g_ProgressBarValue = value;
                if (this.IsInitialized)
                {
                    // The text uses the raw value, for example 75 plus the unit, while the fill
                    // uses 75 / ProgressBarMaxValue.
                    Value.Text = g_ProgressBarValue.ToString() + DisplayUnit;
                    // Values are divided by ProgressBarMaxValue as it stands now. A maximum set
                    // later does not rescale the current fill, and a zero maximum gives a zero
                    // fraction.
                    g_ProgressBarValue = ProgressBarMaxValue != 0 ? g_ProgressBarValue / ProgressBarMaxValue : 0;
                    // Fractions at or below 0.009, including zero and negatives, are raised to
                    // 0.009. At width 300 this gives 2.7, which exceeds the 2-wide tip and leaves
                    // ColorRect 0.7 wide.
                    if (g_ProgressBarValue <= 0.009)
                    {
                        g_ProgressBarValue = 0.009;
                    }
                    this.ChangeDisplayValue();
                }
            }
        }
        #endregion

        #region MaxValue
        public static readonly DependencyProperty MaxValueProperty =
          DependencyProperty.Register("ProgressBarMaxValue", typeof(double), typeof(ROGRectangleProgressBarModule),
              new PropertyMetadata(0.0, ProgressBarMaxValueChangedEvent));

        private static void ProgressBarMaxValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarModule module = dependencyObject as ROGRectangleProgressBarModule;
            if (module != null && args.NewValue != null)
            {
                module.ProgressBarMaxValue = (double)args.NewValue;
            }
        }

        /// <summary>
        /// This is a plain auto-property with no redraw, read only inside the ProgressBarValue
        /// setter.
        /// </summary>
        public double ProgressBarMaxValue { get; set; }
        #endregion

        #region DisplayCaption
        public static readonly DependencyProperty DisplayCaptionProperty =
          DependencyProperty.Register("DisplayCaption", typeof(string), typeof(ROGRectangleProgressBarModule),
              new PropertyMetadata(string.Empty, DisplayCaptionChangedEvent));

        private static void DisplayCaptionChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarModule module = dependencyObject as ROGRectangleProgressBarModule;
            if (module != null && args.NewValue != null)
            {
                module.DisplayCaption = args.NewValue.ToString();
            }
        }
        /// <summary>
        /// The caption is read only in ROGComponent_Loaded, so later captions are kept but not
        /// displayed.
        /// </summary>
        public string DisplayCaption { get; set; }
        #endregion

        #region DisplayUnit
        public static readonly DependencyProperty DisplayUnitProperty =
          DependencyProperty.Register("DisplayUnit", typeof(string), typeof(ROGRectangleProgressBarModule),
              new PropertyMetadata(string.Empty, DisplayUnitChangedEvent));

        private static void DisplayUnitChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGRectangleProgressBarModule module = dependencyObject as ROGRectangleProgressBarModule;
            if (module != null && args.NewValue != null)
            {
                module.DisplayUnit = args.NewValue.ToString();
            }
        }

        /// <summary>
        /// The unit is read whenever the value text is built, in the setter and in
        /// ROGComponent_Loaded.
        /// </summary>
        public string DisplayUnit { get; set; }
        #endregion

        public int ProgressBarType { get; set; }    //0 means Red above Threshold, Cyan below; otherwise always Cyan
        /// <summary>
        /// Threshold is compared with the stored fraction, including the 0.009 floor.
        /// </summary>
        public double Threshold { get; set; }

        private static double DEFAULT_RECTANGLE_HEIGHT = 20;
        private static double DEFAULT_WHITE_RECTANGLE_WIDTH = 2;

        private static double DEFAULT_VALUE_FONT_SIZE = 24.0;
        private static double DEFAULT_CAPTION_FONT_SIZE = 18.0;

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            ImageBackground.Source = ROGRectangleProgressBarImage.BackgroundImage2;

            Caption.DisplayText = this.DisplayCaption;
            // This overwrites any text that a value set after initialization but before loading
            // had written.
            this.Value.Text = "0" + this.DisplayUnit;

            ROGComponent_ChangeSize();

            // UserControl_Unloaded removes this handler with a fresh delegate, which matches
            // because it wraps the same method and instance.
            ROGBase.ROGControlSizeChangeEvent += new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
        }

        /// <summary>
        /// The base size at scale 1 is 300 by 76, and setting Value.Margin zeroes every side except
        /// the scaled top. The redraw at the end is needed because the fill is this.Width times the
        /// fraction.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.Width = 300 * ROGBase.WidthScale;
            this.Height = 76 * ROGBase.HeightScale;

            Value.FontSize = ROGRectangleProgressBarModule.DEFAULT_VALUE_FONT_SIZE * ROGBase.WidthScale;
            Value.Margin = new Thickness() { Top = 2 * ROGBase.HeightScale };
            ProgressBarPanel.Height = 41 * ROGBase.HeightScale;

            this.ChangeDisplayValue();
        }

        public void ChangeDisplayValue()
        {
            // At scale 1, a fraction of 0.5 gives 300 * 0.5 = 150, and ColorRect becomes 150 - 2 =
            // 148.
            double colorRectWidth = this.Width * g_ProgressBarValue;

            WhiteRect.Width = ROGRectangleProgressBarModule.DEFAULT_WHITE_RECTANGLE_WIDTH * ROGBase.WidthScale;
            ColorRect.Height = ROGRectangleProgressBarModule.DEFAULT_RECTANGLE_HEIGHT * ROGBase.HeightScale;

            // ColorRect is emptied when the fill is not wider than the tip.
            if (colorRectWidth > WhiteRect.Width)
                ColorRect.Width = colorRectWidth - WhiteRect.Width;
            else
                ColorRect.Width = 0;

            if (ProgressBarType == 0)
            {
                if (g_ProgressBarValue >= Threshold)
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
