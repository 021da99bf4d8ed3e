/*
 * Loads five blue tile background brushes once, when the class is first used. The static
 * constructor creates the array and then fills it, so BackgroundImage is complete before any
 * caller can index it by (int)TileApplicationBackgorundStyle.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    public static class ROGHardwareTileImage
    {
        public static ImageBrush[] BackgroundImage;
        static ROGHardwareTileImage()
        {
            BackgroundImage = new ImageBrush[5];
            LoadUILibrary();
        }
        static void LoadUILibrary()
        {
            // The file name is appended directly to ROGBase.UsedUIResourcePath, so that path must
            // end with a separator and form an absolute URI, because new Uri(string) rejects
            // relative strings.
            BackgroundImage[(int)TileApplicationBackgorundStyle.NormalBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_blue_default.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.HoverBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_blue_hover.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.DarkBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_blue_press.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.DisableBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_blue_disable.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.TemplateBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_blue_template.png")));
        }
    }
}
