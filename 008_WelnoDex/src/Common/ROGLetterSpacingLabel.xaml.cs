/*
 * Draws a string with extra space after each character by giving the string itself to an
 * ItemsControl, so that each item is one character shown through a generated TextBlock template.
 * Width, height, font size and the spacing margin are scaled by ROGBase.WidthScale and HeightScale
 * once on Loaded and again whenever the shared static ROGBase.ROGControlSizeChangeEvent fires. The
 * control joins that event on Loaded and leaves it on Unloaded. Text set before the control is
 * loaded is kept in a field and handed to the ItemsControl in the Loaded handler.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows;
using ROGDialogResource.Common;


namespace WelnoDex.Common
{
    /// <summary>
    /// ROGLetterSpacingLabel.xaml 的互動邏輯
    /// </summary>
    public partial class ROGLetterSpacingLabel : UserControl
    {
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(ROGLetterSpacingLabel),
            new PropertyMetadata(string.Empty, DisplayTextChangedEvent));


        /// <summary>
        /// Copies a bound or XAML value of DisplayTextProperty into the CLR DisplayText property.
        /// That property holds its own field, so setting DisplayText in code does not change the
        /// dependency property's value.
        /// </summary>
        static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGLetterSpacingLabel;


            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {

                    AssignObject.DisplayText = args.NewValue.ToString();


                }
            }
        }

        private string g_DisplayText;
        public string DisplayText
        {
            get
            {
                return g_DisplayText;
            }
            set
            {
                // Before Loaded, itemsControl.ItemsSource is left alone, and ROGComponent_Loaded
                // assigns the stored text then.
                g_DisplayText = value;

                //驗證要不要Initial
                if (this.IsLoaded)
                    this.itemsControl.ItemsSource = value;


            }
        }

        public static readonly DependencyProperty LetterSpacingProperty =
            DependencyProperty.Register("LetterSpacing", typeof(double), typeof(ROGLetterSpacingLabel),
            new PropertyMetadata(0.0, LetterSpacingChangedEvent));


        /// <summary>
        /// Copies the dependency property value into the LetterSpacing auto-property. The new
        /// spacing is only used the next time ROGComponent_ChangeSize rebuilds the item template.
        /// </summary>
        static void LetterSpacingChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGLetterSpacingLabel;


            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {

                    AssignObject.LetterSpacing = (double)args.NewValue;
                }
            }
        }

        /// <summary>
        /// Only Right is ever set, so the gap follows each character and nothing is added before
        /// the first one.
        /// </summary>
        private Thickness g_LetterSpacingMargin;

        /// <summary>
        /// This brush is read only when ROGComponent_ChangeSize builds the template, so a new brush
        /// shows after the next resize or load.
        /// </summary>
        public Brush TextColor
        {
            get
            {
                return g_TextColor;
            }
            set
            {
                g_TextColor = value;
            }
        }

        private Brush g_TextColor = Brushes.White;
        public double LetterSpacing { get; set; }

        /// <summary>
        /// These hold the unscaled size captured on Loaded. Zero means no explicit size was given,
        /// and ROGComponent_ChangeSize then leaves that dimension as it is.
        /// </summary>
        private double DefaultWidth;
        private double DefaultHeight;

        /// <summary>
        /// Captured on the first Loaded only, so later loads scale from the original size rather
        /// than from an already scaled one.
        /// </summary>
        private double Default_FontSize;


        public ROGLetterSpacingLabel()
        {
            InitializeComponent();
        }

        // 當此元件被呼叫時觸發
        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // NaN means Width is automatic, and the stored default then keeps its earlier value.
            if (!double.IsNaN(this.Width))
                DefaultWidth = this.Width;

            if (!double.IsNaN(this.Height))
                DefaultHeight = this.Height;

            if (this.Default_FontSize == 0)
                Default_FontSize = this.FontSize;

            ROGComponent_ChangeSize();

            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;

            //initial datasource

            if (!string.IsNullOrEmpty(DisplayText))
                this.itemsControl.ItemsSource = DisplayText;

        }


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;

            // Resetting to NaN keeps the next Loaded from capturing the scaled size as a new
            // default, which would scale it twice. For example, at a scale of 1.5 a width of 100
            // would become 150 and then 225.
            this.Width = double.NaN;
            this.Height = double.NaN;
        }

        public void ROGComponent_ChangeSize()
        {

            if (DefaultWidth != 0)
                this.Width = this.DefaultWidth * ROGBase.WidthScale;

            if (DefaultHeight != 0)
                this.Height = this.DefaultHeight * ROGBase.HeightScale;


            itemsControl.Width = this.Width;
            itemsControl.Height = this.Height;

            // For example, a default font of 16 at WidthScale 1.25 gives 20.
            this.FontSize = Default_FontSize * ROGBase.WidthScale;


            // For example, a LetterSpacing of 2 at WidthScale 1.5 gives a right margin of 3 after
            // each character.
            g_LetterSpacingMargin.Right = LetterSpacing * ROGBase.WidthScale;

            // The template is rebuilt on every call so that the scaled margin and the current
            // TextColor reach each character. Each TextBlock binds "." to its item, which is a
            // single character.
            var TextBlock_Display = new FrameworkElementFactory(typeof(TextBlock));

            TextBlock_Display.SetValue(TextBlock.TextProperty, new Binding("."));
            TextBlock_Display.SetValue(FrameworkElement.MarginProperty, g_LetterSpacingMargin);
            TextBlock_Display.SetValue(TextBlock.FontFamilyProperty, new FontFamily("Segoe UI"));
            TextBlock_Display.SetValue(TextBlock.ForegroundProperty, g_TextColor);


            var templ = new DataTemplate();
            templ.VisualTree = TextBlock_Display;
            itemsControl.ItemTemplate = templ;

        }
    }
}
