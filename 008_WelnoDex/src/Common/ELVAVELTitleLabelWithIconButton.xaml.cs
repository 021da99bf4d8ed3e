/*
 * Combines a title strip with an icon button beside it and swaps the button image to follow hover
 * and left-button presses. Images come from two static holders: this file's array for the button
 * states and icon, and the title image held by ELVAVELTitleLabel's image class. Loaded sizes
 * everything, attaches the mouse handlers, assigns the starting images and subscribes to the
 * shared size-change event, while Unloaded detaches the same handlers. All sizes are design pixels
 * multiplied by the shared width or height scale.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELTitleLabelWithIconButton.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELTitleLabelWithIconButton : UserControl
    {
        #region Common
        /// <summary>
        /// Index 0 to 2 hold the slant button's normal, hover and press images and index 3 the
        /// settings icon, loaded in that order below; the mouse handlers read them by these fixed
        /// indexes.
        /// </summary>
        public static class ELVAVELTitleLabelWithIconButtonImage
        {
            public static BitmapImage[] ButtonImage;

            static ELVAVELTitleLabelWithIconButtonImage()
            {
                ButtonImage = new BitmapImage[5];
                              
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                //ELVAVEL Gaming Center Image :Pre-Load
                ButtonImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_slant_normal.png"));
                ButtonImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_slant_hover.png"));
                ButtonImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_slant_press.png"));

                ButtonImage[3] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_btn_settings.png"));
            }
        }

        #endregion
        public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register(
          "DisplayText", typeof(string), typeof(ELVAVELTitleLabelWithIconButton), new PropertyMetadata("", DisplayTextChangedEvent));
        static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var GradientButton = dependencyObject as ELVAVELTitleLabelWithIconButton;
            if (GradientButton != null && args.NewValue != null)
            {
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
                
                // Only TitleContent is updated; the getter reads TitleContent's content back as
                // text.
                if (this.IsInitialized) this.TitleContent.Content = value;
            }
        }

        public ELVAVELTitleLabelWithIconButton()
        {
            InitializeComponent();
        }
        
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {            
            ELVAVELComponent_ChangeSize();
            // Attaching here and detaching in Unloaded keeps one subscription per load cycle; a
            // second Loaded without an Unloaded between would attach the handlers twice.
            MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp   += ELVAVELComponent_MouseLeftButtonStatus;
            MouseEnter          += ELVAVELComponent_MouseEnter;
            MouseLeave          += ELVAVELComponent_MouseLeave;

            //ELVAVEL GamingCenter Image:Reset
            TitleLabel.Source     = ELVAVELTitleLabel.ELVAVELTitleLabelImage.TitleWithIconImage;
            IconButton.Source = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[0];
            Icon.Source       = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[3];

            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
            MouseLeftButtonUp   -= ELVAVELComponent_MouseLeftButtonStatus;
            MouseEnter          -= ELVAVELComponent_MouseEnter;
            MouseLeave          -= ELVAVELComponent_MouseLeave;
            
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        public void ELVAVELComponent_ChangeSize()
        {
            // Worked at WidthScale and HeightScale 1: the control is 431 wide, the title 379 and
            // the button 77, and all three are 50 high, since the height is computed once and
            // shared.
            Width       = 431 * ELVAVELBase.WidthScale;            
            TitleLabel.Width  = 379 * ELVAVELBase.WidthScale;
            IconButton.Width = 77 * ELVAVELBase.WidthScale;

            double NewHeight = 50 * ELVAVELBase.HeightScale ;
            TitleLabel.Height = NewHeight;
            IconButton.Height = NewHeight;
            Height = NewHeight;


            System.Windows.Thickness ContentMargin;
            ContentMargin = new Thickness() 
            {
                // for slant line
                Left = 60 * ELVAVELBase.WidthScale,
            };

            System.Windows.Thickness IconMargin;
            // The icon gets a left inset of 60 and a right inset of 15, both scaled by width like
            // the text margin.
            IconMargin = new Thickness()
            {                
                Left = 60 * ELVAVELBase.WidthScale,
                Right = 15 * ELVAVELBase.WidthScale,                
            };            
            
            TitleContent.Margin = ContentMargin;
            TitleContent.FontSize = 24 * ELVAVELBase.WidthScale ;
            Icon.Margin = IconMargin;

        }

        
        /// <summary>
        /// Leaving always restores the normal image, which also clears the press image if the
        /// button was held when the pointer left.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {

            IconButton.Source = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[0];
        }

        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            IconButton.Source = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[1];
        }

        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // Down and up events share this handler, so the button state picks the image: pressed
            // gives index 2, released goes back to index 0, the normal image, even with the
            // pointer still over the control, until the next MouseEnter.
            if (e.ButtonState == MouseButtonState.Released)
                IconButton.Source = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[0];
            else
                IconButton.Source = ELVAVELTitleLabelWithIconButtonImage.ButtonImage[2];
        }

    }
}
