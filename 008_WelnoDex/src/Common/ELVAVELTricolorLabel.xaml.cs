/*
 * Draws one string in three text elements, GrayText, WhiteText and RedText, with the first and
 * last shifted slightly left and right, and lets a single brush replace all three colours.
 * DisplayText is a plain dependency-property wrapper; SingleColor keeps its brush in a field and
 * repaints only once the control is loaded, and Loaded applies any brush stored earlier. Loaded
 * also captures the control's FontSize as the base size, then scales fonts, margins and line
 * height and subscribes to the shared size-change event until Unloaded.
 */
using System.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELTricolorLabel.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELTricolorLabel : UserControl
    {
        public static readonly DependencyProperty DisplayTextProperty =
           DependencyProperty.Register("DisplayText", typeof(string), typeof(ELVAVELTricolorLabel), new PropertyMetadata("", new PropertyChangedCallback(DisplayTextChangedEvent)));

        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELTricolorLabel myUC = dependencyObject as ELVAVELTricolorLabel;
            if (myUC != null)
            {
                if (args.NewValue != null)
                {
                    myUC.DisplayText = args.NewValue.ToString() ;
                }
            }
        }

        public string DisplayText
        {
            get 
            {
                return (string)GetValue(DisplayTextProperty); 
            }
            set 
            {
                SetValue(DisplayTextProperty, value); 
            }
        }

        #region SingleColorProperty

        public static readonly DependencyProperty SingleColorProperty =
            DependencyProperty.Register("SingleColor", typeof(SolidColorBrush), typeof(ELVAVELTricolorLabel), new PropertyMetadata(null, new PropertyChangedCallback(SingleColorChangedEvent)));


        private static void SingleColorChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var GradientButton = dependencyObject as ELVAVELTricolorLabel;
            if (GradientButton != null)
            {
                if (args.NewValue != null)
                {
                    // The dependency property is registered as SolidColorBrush, so the cast holds;
                    // a null value takes the else branch and restores the default colours.
                    GradientButton.SingleColor = (SolidColorBrush)args.NewValue;
                }
                else
                {                    
                    GradientButton.SingleColor = null;
                }
            }
        }

        public System.Windows.Media.Brush SingleColor
        {
            get
            {
                return g_SingleColor;
            }
            set
            {
                g_SingleColor = value;
                // Before the control is loaded the brush is only stored, and
                // ELVAVELComponent_Loaded applies it.
                if (this.IsLoaded)
                {
                    ChangeColor(g_SingleColor);
                }
            }
        }

        private System.Windows.Media.Brush g_SingleColor;

        private void ChangeColor(Brush ChangeBrush)
        {
            // Null restores separate colours, BlueColor on GrayText, white on WhiteText and
            // RedColor on RedText, while any brush paints all three the same.
            if(ChangeBrush == null)
            {                
                GrayText.Foreground = BlueColor;
                WhiteText.Foreground = Brushes.White;
                RedText.Foreground =RedColor;

            }
            else
            {
                
                GrayText.Foreground = ChangeBrush;
                WhiteText.Foreground = ChangeBrush;
                RedText.Foreground = ChangeBrush;
            }



           
        }
        #endregion

        /// <summary>
        /// Static brushes, so every instance shares the same two objects.
        /// </summary>
        public static System.Windows.Media.Brush BlueColor = new SolidColorBrush(Color.FromRgb(8, 255, 240));
        public static System.Windows.Media.Brush RedColor = new SolidColorBrush(Color.FromRgb(207, 10, 44));


        private double FONT_SIZE = 12;

        public ELVAVELTricolorLabel()
        {
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            if (g_SingleColor != null)
            {
                ChangeColor(g_SingleColor);
            }

            // Only the child elements receive the scaled size, so the control's own FontSize stays
            // the unscaled base and repeated rescaling never compounds; before the first Loaded
            // the base is 12.
            FONT_SIZE = FontSize;

            ELVAVELComponent_ChangeSize();
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        public void ELVAVELComponent_ChangeSize()
        {
            System.Windows.Thickness LabelMargin;
            LabelMargin = new Thickness()
            {
                Left = -2 * ELVAVELBase.WidthScale,                
            };

            // Thickness is a struct, so GrayText keeps its copy with Left at -2 × scale when Left
            // is changed to +2 for RedText, and WhiteText's margin is untouched; at WidthScale 1.5
            // the offsets are -3 and 3.
            GrayText.Margin = LabelMargin;
            LabelMargin.Left = 2 * ELVAVELBase.WidthScale;
            RedText.Margin = LabelMargin;
            
            GrayText.FontSize = FONT_SIZE * ELVAVELBase.WidthScale;
            RedText.FontSize  = FONT_SIZE * ELVAVELBase.WidthScale;            
            WhiteText.FontSize  = FONT_SIZE * ELVAVELBase.WidthScale;

            // LineHeight follows the height scale while the font sizes follow the width scale, for
            // example 43 × 1.2 = 51.6.
            WhiteText.LineHeight = 43 * ELVAVELBase.HeightScale;
        }
    }
}
