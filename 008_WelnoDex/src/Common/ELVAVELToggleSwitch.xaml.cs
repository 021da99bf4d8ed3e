/*
 * Supplies a toggle switch that takes its on and off images from a shared preloaded set and sizes
 * itself by the global scale. The static image class builds two three-element arrays once, on
 * first access. The Loaded override hands those arrays to the base switch, sets the starting state
 * from IsEnabled, sizes the control and joins the shared size-change event, and the Unloaded
 * handler undoes both subscriptions.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;

namespace WelnoDex.Common
{
    #region Common
    public static class ELVAVELToggleSwitchImage
    {
        /// <summary>
        /// Index 0, 1 and 2 hold the default, hover and press images, in the same order in both
        /// arrays.
        /// </summary>
        public static BitmapImage[] OFFImage;
        public static BitmapImage[] ONImage;        

        static ELVAVELToggleSwitchImage()
        {
            OFFImage = new BitmapImage[3];
            ONImage = new BitmapImage[3];

            LoadUILibrary();
         }

        private static void LoadUILibrary()
         {
             //ELVAVEL Gaming Center Image :Pre-Load            
             OFFImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_off_default.png"));
             OFFImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_off_hover.png"));
             OFFImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_off_press.png"));

             ONImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_on_default.png"));
             ONImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_on_hover.png"));
             ONImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_switch_on_press.png"));
         }
     }

    #endregion
    public class ELVAVELToggleSwitch : ELVAVELSwitch
    {
        public ELVAVELToggleSwitch()
        {            
        }

        protected override void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {           
            // The arrays are assigned by reference, so every toggle switch shares the same image
            // objects.
            ONImage = ELVAVELToggleSwitchImage.ONImage;
            OFFImage = ELVAVELToggleSwitchImage.OFFImage;

            if (IsEnabled)
            {
                NormalStatus();
            }
            else
            {
                DisableStatus();
            }

            ELVAVELComponent_ChangeSize();

            // The Unloaded handler removes itself, so each Loaded adds exactly one subscription of
            // each kind.
            this.Unloaded += UserControl_Unloaded;
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= UserControl_Unloaded;
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        public void ELVAVELComponent_ChangeSize()
        {
            // Worked: WidthScale 1.25 and HeightScale 1.2 give 175 × 60.
            Width = 140 * ELVAVELBase.WidthScale;
            Height = 50 * ELVAVELBase.HeightScale;
        }

    }
}
