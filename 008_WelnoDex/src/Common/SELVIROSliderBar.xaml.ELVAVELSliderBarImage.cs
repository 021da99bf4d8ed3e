/*
 * Loads the slider's bitmaps once, the first time the class is used, from files under
 * ELVAVELBase.UsedUIResourcePath. They go into shared static arrays that every slider instance
 * reads. Thumb images are indexed 0 normal, 1 hover, 2 pressed and 3 disabled, and the track has a
 * background image and an active image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    public static class ELVAVELSliderBarImage
    {
        /// <summary>
        /// Static field initializers run before this body, so the arrays already exist when
        /// LoadUILibrary fills them.
        /// </summary>
        static ELVAVELSliderBarImage()
        {
            LoadUILibrary();
        }

        private static void LoadUILibrary()
        {

            ThumbImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_normal.png"));
            ThumbImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_hover.png"));
            ThumbImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_press.png"));
            ThumbImage[3] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_slider_disable.png"));

            SilderBarImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_sliderbar_bg.png"));
            AvailableSliderBarImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_sliderbar_active.png"));


        }

        public static BitmapImage[] ThumbImage = new BitmapImage[4];

        public static BitmapImage[] SilderBarImage = new BitmapImage[1];

        public static BitmapImage[] AvailableSliderBarImage = new BitmapImage[2];


    }
}
