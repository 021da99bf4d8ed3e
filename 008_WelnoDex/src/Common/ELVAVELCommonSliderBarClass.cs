/*
 * Holds slider bitmaps that all users of this static class share. They are built once from
 * ELVAVELBase.UsedUIResourcePath plus fixed file names.
 */
using System;
using System.Windows.Media.Imaging;
namespace WelnoDex.Common
{
    public static class ELVAVELCommonSliderBarClass
    {
        /// <summary>
        /// Thumb states by index: 0 normal, 1 hover, 2 press, 3 disabled.
        /// </summary>
        public static BitmapImage[] ThumbImage = new BitmapImage[4];
        public static BitmapImage[] SilderBarImage = new BitmapImage[1];
        public static BitmapImage[] AvailableSliderBarImage = new BitmapImage[2];
        /// <summary>
        /// Runs once before first member access, so UsedUIResourcePath must already hold its final
        /// value, and later changes to it do not reload these images.
        /// </summary>
        static ELVAVELCommonSliderBarClass()
        {
            LoadUILibrary();
        }

        private static void LoadUILibrary()
        {

            // Each combined string must form an absolute URI, or the Uri constructor throws and
            // the type fails to initialize.
            ThumbImage[0] = new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_normal.png"));
            ThumbImage[1] = new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_hover.png"));
            ThumbImage[2] = new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_press.png"));
            ThumbImage[3] = new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_disable.png"));

            SilderBarImage[0] = new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_slider_bg.png"));
            AvailableSliderBarImage[0] = new BitmapImage(
           new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_sliderbar_active.png"));
        }
    }
}
