/*
 * Grid whose point hit test counts only the clearly opaque pixels of Source, so clicks on
 * transparent parts of the image register no hit on the grid.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    public class OpaqueClickableGrid : System.Windows.Controls.Grid
    {
        public BitmapSource Source;
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            try
            {
                // With no Source, no point counts as a hit.
                if (Source == null)
                {
                    return null;
                }

                var imageBrush = Source;
                // The hit point is scaled from the grid's size to the bitmap's pixel size. For
                // example, x 50 on a 200-wide grid over a 400-pixel image reads pixel 100.
                int relativeX = (int)(hitTestParameters.HitPoint.X / this.ActualWidth * imageBrush.PixelWidth);
                int relativeY = (int)(hitTestParameters.HitPoint.Y / this.ActualHeight * imageBrush.PixelHeight);
                byte[] pixel = new byte[4];
                // Reads one pixel as four bytes and treats the fourth as alpha, which matches
                // 32-bit BGRA formats; alpha above 50 counts as a hit. Points that map outside the
                // bitmap throw and are caught as a miss.
                imageBrush.CopyPixels(new Int32Rect(relativeX, relativeY, 1, 1), pixel, 4, 0);
                if (pixel.Length == 4 && pixel[3] > 50)
                {
                    return new PointHitTestResult(this, hitTestParameters.HitPoint);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            // Geometry hit tests ignore Source and use the Grid default.
            return base.HitTestCore(hitTestParameters);
        }
    }

}
