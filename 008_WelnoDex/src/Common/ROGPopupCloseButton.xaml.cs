/*
 * Configures an ELVAVELIconBotton as a popup close button. On Loaded it hands the base four shared
 * images, shows the first, sizes itself and joins the shared ROGBase.ROGControlSizeChangeEvent,
 * which it leaves on Unloaded. The images are loaded once per process and shared by every
 * instance.
 */
using System.Windows;
using WelnoDex.Common;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Controls;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    public class ROGPopupCloseButton : ELVAVELIconBotton
    {
        public ROGPopupCloseButton()
        {
            this.Loaded += ROGWindowCloseButton_Loaded;
            this.Unloaded += UserControl_Unloaded;

        }
        /// <summary>
        /// Indices follow the file names: 0 normal, 1 hover, 2 press and 3 disable.
        /// </summary>
        private static class ROGPopupCloseImage
        {
            public static BitmapImage[] BackgroundImage;


            static ROGPopupCloseImage()
            {
                BackgroundImage = new BitmapImage[4];

                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                BackgroundImage[0] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_popup_close_normal.png"));
                BackgroundImage[1] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_popup_close_hover.png"));
                BackgroundImage[2] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_popup_close_press.png"));
                BackgroundImage[3] = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_btn_popup_close_disable.png"));
            }
        }


        #region Initializing method

        private void ROGWindowCloseButton_Loaded(object sender, RoutedEventArgs e)
        {

            // Inside this method the unqualified BackgroundImage is the inherited instance member,
            // not the nested class's field. The following lines therefore read the array just
            // assigned and show its normal image.
            this.BackgroundImage = ROGPopupCloseImage.BackgroundImage;

            this.IsEnabledChanged += ELVAVELComponent_IsEnabledChanged;
            this.Source = BackgroundImage[0];

            ELVAVELComponent_ChangeSize();

            ROGBase.ROGControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
        }

        //If Window was closed, need to do a few steps
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;

        }
        #endregion


    }
}
