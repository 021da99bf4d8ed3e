/*
 * Provides an Image-based icon button that swaps its Source among the bitmaps in BackgroundImage
 * as the mouse enters, leaves, presses and releases. Subclasses must fill entries 0 to 2, plus
 * entry 3 if ELVAVELComponent_IsEnabledChanged is used, before these handlers run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    public abstract class ELVAVELIconBotton : Image
    {
        protected BitmapImage[] BackgroundImage;
        /// <summary>
        /// Handlers are attached in the constructor, so each instance subscribes once however often
        /// Loaded fires.
        /// </summary>
        public ELVAVELIconBotton()
        {

            this.Loaded += ELVAVELComponent_Loaded;
            this.MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
            this.MouseEnter += ELVAVELComponent_MouseEnter;
            this.MouseLeave += ELVAVELComponent_MouseLeave;
        }
        protected virtual void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {            
            Source = BackgroundImage[0];
        }
        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
           Source = BackgroundImage[1];

        }
        /// <summary>
        /// A press shows image 0 and a release shows image 2; MouseLeave later restores image 0.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                Source = BackgroundImage[0];
            }
            else
            {
               
                Source = BackgroundImage[2];
            }

        }
        /// <summary>
        /// 刷新視窗大小
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            // At scale 1 the button is 52 by 50.
            Width = 52 * ELVAVELBase.WidthScale;
            Height = 50 * ELVAVELBase.HeightScale;
           
        }
        /// <summary>
        /// Not attached here; a subclass can hook it to show image 0 when enabled and image 3 when
        /// disabled.
        /// </summary>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool  check= (bool)e.NewValue;
            if(check)
            {
               Source = BackgroundImage[0];
            }
            else
            {
                
                Source = BackgroundImage[3];
            }
        }
        
    }
}
