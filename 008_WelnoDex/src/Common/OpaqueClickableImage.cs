using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{ 
/// <summary>
/// Opaque-area clickable Image.
 /// When clicked the opaque area only gets a callback.
 /// Can be useful for buttons or other image-based things.
 /// </summary>
 public class OpaqueClickableImage : Image
 {

     protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
     {

     try
     {

     var bitmap = (BitmapSource)this.Source;
     // Maps the hit point from layout units to pixel indexes; this assumes the image fills
     // ActualWidth and ActualHeight, as with Stretch Fill.
     int i = (int)(hitTestParameters.HitPoint.X / this.ActualWidth * bitmap.PixelWidth);
     int j = (int)(hitTestParameters.HitPoint.Y / this.ActualHeight * bitmap.PixelHeight);
     var pixel = new byte[4];
     // Reads one pixel with a 4-byte stride, treating the source as 32 bits per pixel with alpha
     // in byte 3.
     bitmap.CopyPixels(new Int32Rect(i, j, 1, 1), pixel, 4, 0);
     // Alpha above 5 counts as visible; nearly transparent edges pass clicks through to what lies
     // below.
     if (pixel.Length == 4 && pixel[3] > 5)
     {
     return new PointHitTestResult(this, hitTestParameters.HitPoint);
     }
     return null;
     }
     catch (Exception ex)
     {
     return null;
     }

     }

     protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
     {
     return base.HitTestCore(hitTestParameters);
     }
     }
}
