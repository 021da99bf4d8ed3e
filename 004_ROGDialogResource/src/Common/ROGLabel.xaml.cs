/*
 * Implements a text label control that shows DisplayText in its inner ContentLabel and can add a
 * glow around the text. The glow is a DropShadowEffect built once in Loaded from LightColor and
 * the font size, so EnableEffectType and LightColor must be set before the control loads to take
 * effect. Text set through the DisplayText dependency property reaches the label via the change
 * callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace ROGDialogResource.Common
{
    #region ROGLabel
    /// <summary>
    /// Interaction logic for ROGLabel.xaml
    /// </summary>
    public partial class ROGLabel : UserControl
    {
        public static readonly DependencyProperty DisplayTextProperty =
                                                    DependencyProperty.Register("DisplayText", typeof(string), typeof(ROGLabel),
                                                    new PropertyMetadata("", new PropertyChangedCallback(DisplayTextChangedEvent)));

        /// <summary>
        /// 0 means no effect; the setter accepts only 1 or 2 and leaves the stored value unchanged
        /// for any other number.
        /// </summary>
        private int g_EnableEffectType = 0;
        private string g_DisplayText;
        private Color g_LightColor;

        private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGLabel target = dependencyObject as ROGLabel;

            if (target != null && args.NewValue != null)
            {
                target.DisplayText = args.NewValue.ToString();
            }
        }
        public ROGLabel()
        {
             InitializeComponent();
        }
        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            if(this.g_EnableEffectType == 1)
            {
                DropShadowEffect myDropShadowEffect = new DropShadowEffect();
                myDropShadowEffect.Color = g_LightColor;
                // Zero shadow depth centres the shadow under the text so it reads as a halo, and
                // the blur follows the font size, so FontSize 24 gives BlurRadius 24.
                myDropShadowEffect.BlurRadius = this.FontSize;
                myDropShadowEffect.RenderingBias = RenderingBias.Quality;
                myDropShadowEffect.ShadowDepth = 0;
                this.ContentLabel.Effect = myDropShadowEffect;
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        public int EnableEffectType
        {
            get { return this.g_EnableEffectType; }
            set 
            {
                // Only 1 adds an effect in Loaded; 2 is stored, but the shown code applies nothing
                // for it.
                if(value == 1)
                {
                    this.g_EnableEffectType = value;
                }
                else if(value == 2)
                {
                    this.g_EnableEffectType = value;
                }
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
                this.g_DisplayText = value;
                this.ContentLabel.Content = value;
            }
        }
        public Color LightColor
        {
            get
            {
                return this.g_LightColor;
            }
            set
            {
                this.g_LightColor = value;
            }
        }
    }
    #endregion
}
