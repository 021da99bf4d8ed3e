/*
 * Holds process-wide UI settings shared by the dialog controls: width and height scale factors, a
 * default screen size, the pack URI folder for images, and static delegate slots for size, power
 * and docking notifications. On first use of any member, the static constructor picks the HD or 4K
 * image folder, so every image loaded later through UsedUIResourcePath follows that choice.
 */
using System.Windows;
using System.Windows.Media;

namespace ROGDialogResource.Common
{
    #region ROGBase
    public static class ROGBase
    {
        /// <summary>
        /// Screen width scale
        /// 螢幕寬度放大縮小比例
        /// </summary>
        public static double WidthScale = 1;
        /// <summary>
        /// Screen height scale
        /// 螢幕高度放大縮小比例
        /// </summary>
        public static double HeightScale = 1;
        public static double DEFAULT_SCREEN_WIDTH = 1920;
        public static double DEFAULT_SCREEN_HEIGHT = 1079;
        public static string UsedUIResourcePath = "pack://application:,,,/ROGDialogResource;Component/ImageHD/";
        public static ROGControlSizeChangeDelegate ROGControlSizeChangeEvent = null;
        public static ROGControlNotifyDelegate PowerChangeEvent = null;
        public static ROGControlNotifyDelegate DockingChangeEvent = null;
        public static ResourceDictionary resDict = null;
        public static bool IsHDResource = true;

        /// <summary>
        /// Runs once, before the first access to any ROGBase member, and reads
        /// Application.Current.MainWindow at that moment.
        /// </summary>
        static ROGBase()
        {
            DetectResourceType();
        }
        /// <summary>
        /// detect screen resolution to decide image type - HD or 4K
        /// 判斷螢幕解析度決定用HD圖片或4K圖片
        /// </summary>
        private static void DetectResourceType()
        {
            var source = PresentationSource.FromVisual(Application.Current.MainWindow);
            Matrix matrix = source.CompositionTarget.TransformToDevice;
            //what screen resolution is - use 4K?
            if (SystemParameters.PrimaryScreenWidth >= 2048)
            {
                IsHDResource = false;
                UsedUIResourcePath = "pack://application:,,,/ROGDialogResource;Component/Image4K/";
            }
            //use HD
            else
            {
                IsHDResource = true;
                UsedUIResourcePath = "pack://application:,,,/ROGDialogResource;Component/ImageHD/";
            }
        }
    }
    #endregion
}
