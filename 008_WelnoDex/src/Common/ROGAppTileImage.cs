/*
 * Loads five red tile background brushes once, when the class is first used. The static
 * constructor allocates BackgroundImage and LoadUILibrary fills one slot for each
 * TileApplicationBackgorundStyle value, from image files under ROGBase.UsedUIResourcePath. Callers
 * read BackgroundImage[(int)style].
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    public static class ROGAppTileImage
    {
        public static ImageBrush[] BackgroundImage;
        static ROGAppTileImage()
        {
            // The array needs a slot for each style value cast to an index in LoadUILibrary; a
            // value of 5 or more would make that store throw IndexOutOfRangeException.
            BackgroundImage = new ImageBrush[5];
            LoadUILibrary();
        }
        static void LoadUILibrary()
        {
            BackgroundImage[(int)TileApplicationBackgorundStyle.NormalBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_red_default.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.HoverBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_red_hover.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.DarkBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_red_press.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.DisableBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_red_disable.png")));
            BackgroundImage[(int)TileApplicationBackgorundStyle.TemplateBackground] = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_app_red_template.png")));
        }

    }
}
