/*
 * Wraps a label whose text goes to ContentLabel and which can add a glow once Loaded runs.
 * DisplayText is a dependency property whose callback passes values into a CLR setter, and that
 * setter keeps its own copy in g_DisplayText. EnableEffectType and LightColor are plain properties
 * over fields, read only by the Loaded handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELLabel.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELLabel : UserControl
    {
        private int g_EnableEffectType;
        private string g_DisplayText;
        private Color g_LightColor;
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register(
          "DisplayText",
          typeof(string),
          typeof(ELVAVELLabel),
          new PropertyMetadata("", new PropertyChangedCallback(DisplayTextChangedEvent)));

        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELLabel;

            if (control != null && args.NewValue != null)
            {
                control.DisplayText = args.NewValue.ToString();
            }
        }
        public ELVAVELLabel()
        {
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Only type 1 gets a glow. It is built once here, so changes to LightColor or FontSize
            // after load do not update it.
            if (g_EnableEffectType == 1)
            {
                DropShadowEffect ItemEffect = new DropShadowEffect();
                ItemEffect.Color = g_LightColor;
                // The blur follows the control's font size; for example, a size of 20 gives radius
                // 20.
                ItemEffect.BlurRadius = this.FontSize;
                ItemEffect.RenderingBias = RenderingBias.Quality;
                ItemEffect.ShadowDepth = 0.0;
                ContentLabel.Effect = ItemEffect;

            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Only 1 and 2 are stored. Any other value is ignored and the previous type is kept.
        /// </summary>
        public int EnableEffectType
        {
            get
            {
                return g_EnableEffectType;
            }
            set
            {
                if (value == 1)
                {
                    g_EnableEffectType = value;

                }
                else if (value == 2)
                {
                    g_EnableEffectType = value;

                }

            }
        }
        public string DisplayText
        {
            get
            {
                // Returns the field, which holds the last value passed through this setter or the
                // property callback.
                return g_DisplayText;
            }
            set
            {
                g_DisplayText = value;
                ContentLabel.Content = value;
            }
        }

        public Color LightColor
        {
            get
            {
                return g_LightColor;
            }
            set
            {
                g_LightColor = value;
            }
        }
    }
}
