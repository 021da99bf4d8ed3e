/*
 * Shows an animated bitmap from the program's resources at half its pixel size times the scale
 * factors. It uses Connecting_HD when ELVAVELBase.IsHDResource is true and Connecting_4K
 * otherwise. System.Drawing's ImageAnimator advances frames and raises OnFrameChanged, which
 * queues FrameUpdatedCallback on the dispatcher. There the current frame goes through a GDI bitmap
 * handle into a new WPF BitmapSource assigned to Source, and load and unload start and stop the
 * animator and the global resize subscription.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Media;

namespace WelnoDex.Common
{
    public class ROGGIFControl : System.Windows.Controls.Image
    {
        // Bitmap source
        private Bitmap _bitmap;
        private BitmapSource _bitmapSource;

        /// <summary>
        /// Frees the HBITMAP that GetHbitmap creates, once WPF has copied it.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        public ROGGIFControl()
        {

        }


        /// <summary>
        /// Assignments while not loaded are discarded, so the load handler starts animation only if
        /// the flag was set true during an earlier loaded period.
        /// </summary>
        private bool g_IsEnableAnimation;
        public bool IsEnableAnimation
        {
            get { return g_IsEnableAnimation; }
            set
            {
                if (IsLoaded)
                {
                    g_IsEnableAnimation = value;
                    if (g_IsEnableAnimation)
                        ImageAnimator.Animate(_bitmap, OnFrameChanged);
                    else
                        ImageAnimator.StopAnimate(_bitmap, OnFrameChanged);
                }
            }
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Loaded += ROGGIFControl_Loaded;
            Unloaded += ROGGIFControl_Unloaded;
        }

        private void ROGGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // IsLoaded is already false here, so the animator is stopped directly; the flag is kept
            // so that animation restarts on the next load.
            if (g_IsEnableAnimation)
                ImageAnimator.StopAnimate(_bitmap, OnFrameChanged);
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;

        }

        private void ROGGIFControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ELVAVELBase.IsHDResource)
            {
                _bitmap = WelnoDex.Properties.Resources.Connecting_HD;
                // Half the pixel size times scale, so a 200-pixel-wide frame at WidthScale 1.5
                // becomes 150 wide.
                Width = _bitmap.Width * ELVAVELBase.WidthScale * 0.5;
                Height = _bitmap.Height * ELVAVELBase.HeightScale * 0.5;
            }
            else
            {
                _bitmap = WelnoDex.Properties.Resources.Connecting_4K;
                Width = _bitmap.Width * ELVAVELBase.WidthScale * 0.5;
                Height = _bitmap.Height * ELVAVELBase.HeightScale * 0.5;
            }
             
            _bitmapSource = GetBitmapSource();
            Source = _bitmapSource;
            if (g_IsEnableAnimation)
                ImageAnimator.Animate(_bitmap, OnFrameChanged);
            // Removed again on Unloaded.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;

        }
        public void ELVAVELComponent_ChangeSize()
        {
          
            Width = _bitmap.Width * ELVAVELBase.WidthScale*0.5;
            Height = _bitmap.Height * ELVAVELBase.HeightScale*0.5;


        }

        // Method for handling the animation event from WPF part
        private void OnFrameChanged(object sender, EventArgs e)
        {

            // ImageAnimator calls back off the UI thread, so the frame update is queued to this
            // control's dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }

        public delegate void FrameUpdatedEventHandler();

        /// <summary>
        /// Advances _bitmap to the current frame before it is copied; the previous source is frozen
        /// before being replaced.
        /// </summary>
        private void FrameUpdatedCallback()
        {
            ImageAnimator.UpdateFrames();

            if (_bitmapSource != null)
            {
                _bitmapSource.Freeze();
            }

            _bitmapSource = GetBitmapSource();
            Source = _bitmapSource;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Converts the current frame, stores it in _bitmapSource and also returns it; the handle
        /// is deleted in finally even when conversion throws.
        /// </summary>
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;

            try
            {
                handle = _bitmap.GetHbitmap();
                _bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    DeleteObject(handle);
                }
            }

            return _bitmapSource;
        }


    }
}
