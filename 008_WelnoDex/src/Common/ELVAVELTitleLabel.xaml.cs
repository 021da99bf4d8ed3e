/*
 * Shows a fixed-size title strip whose background is one of two preloaded images and whose text
 * sits in the TitleContent element, rescaling whenever the shared size-change event fires. The
 * nested static class loads both images once, the first time either is read, and other controls
 * reuse them. On Loaded the control picks the image from TitleLabelType, sizes itself, then
 * subscribes to the shared event, and Unloaded removes that subscription. Text set through the
 * DisplayText dependency property reaches TitleContent through the change callback.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELTitleLabel.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELTitleLabel : UserControl     {
        #region Common
        /// <summary>
        /// Reading either field runs the static constructor first, so both images exist before any
        /// read; an exception while loading would surface as a TypeInitializationException on every
        /// later access.
        /// </summary>
        public static class ELVAVELTitleLabelImage
        {
            public static BitmapImage TitleWithoutIconImage;
            public static BitmapImage TitleWithIconImage;

            static ELVAVELTitleLabelImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                //ELVAVEL Gaming Center Image :Pre-Load
                TitleWithIconImage = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_title_withicon.png"));
                TitleWithoutIconImage = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_title_withouticon.png"));
            }
        }

        #endregion
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register(
          "DisplayText", typeof(string), typeof(ELVAVELTitleLabel), new PropertyMetadata("", DisplayTextChangedEvent));
        static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var GradientButton = dependencyObject as ELVAVELTitleLabel;
            if (GradientButton != null && args.NewValue != null)
            {
                // The CLR setter writes the text into TitleContent rather than back into the
                // dependency property, and before IsInitialized is true it does nothing.
                GradientButton.DisplayText = args.NewValue.ToString();
            }
        }
        public string DisplayText
        {
            get
            {
                return this.TitleContent.Content.ToString();
            }
            set
            {
                
                if (this.IsInitialized) this.TitleContent.Content = value;
            }
        }

        private int g_TitleLabelType;
        public int TitleLabelType
        {
            get
            {
                return g_TitleLabelType;
            }
            set
            {
                g_TitleLabelType = value ;
            }
        }

        public ELVAVELTitleLabel()
        {
            InitializeComponent();
        }

        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            
            // 0, the int default, selects the with-icon background and any other value the
            // without-icon one; TitleLabelType is read only here and in
            // ELVAVELComponent_ChangeSize.
            if (g_TitleLabelType == 0)
            {
                Background = new ImageBrush(ELVAVELTitleLabelImage.TitleWithIconImage);                
            }
            else
            {
                Background = new ImageBrush(ELVAVELTitleLabelImage.TitleWithoutIconImage);
            }
            
            
            ELVAVELComponent_ChangeSize();
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {                   
            // A new delegate still removes the earlier subscription because delegate equality
            // compares target and method.
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        public void ELVAVELComponent_ChangeSize()
        {
            System.Windows.Thickness ContentMargin;
            ContentMargin = new Thickness() 
            {
                // for slant line
                Left = 60 * ELVAVELBase.WidthScale,
            };   


            TitleContent.Margin = ContentMargin;
            TitleContent.FontSize = 24 * ELVAVELBase.WidthScale ;

            // Worked with WidthScale 1.5: type 0 gives 379 × 1.5 = 568.5, other types 429 × 1.5 =
            // 643.5, and the text margin becomes 90 and the font 36.
            if (g_TitleLabelType == 0)
            {
                Width = 379 * ELVAVELBase.WidthScale;
            }
            else
            {
                Width = 429 * ELVAVELBase.WidthScale;
            }


            Height = 50 * ELVAVELBase.HeightScale;
        }

    }
}
