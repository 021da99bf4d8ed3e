/*
 * Shows a looping loading animation with a two-digit progress counter over it, driven by two
 * DispatcherTimers on the UI thread. FrameTimer steps through a 138-frame background image
 * sequence every 50 ms. ValueTimer shows the current progress value every 100 ms and then adds one
 * to it, so the counter climbs on its own and outside setters can only push it forward. When the
 * value reaches 100, ValueTimer stops and ROGControlNotifyEvent is raised with 100. The timers are
 * created lazily, started while the control is visible, stopped when it is hidden and discarded on
 * Unloaded.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ROGDialogResource.Common;


namespace WelnoDex.Common
{
    public partial class ROGLoading : UserControl
    {
        //進度條元件
        #region ROG Standard User Control 
        public event ROGControlEventHandler ROGControlNotifyEvent
        {
            add
            {
                ROGControlNotifyCallback += value;
            }
            remove
            {
                ROGControlNotifyCallback -= value;
            }
        }

        /// <summary>
        /// Holds the handlers added through ROGControlNotifyEvent. ValueTimer_Tick invokes it with
        /// the control and the final value.
        /// </summary>
        private ROGControlEventHandler ROGControlNotifyCallback;

        public static readonly DependencyProperty NowProgressBarValueProperty = DependencyProperty.Register("NowProgressBarValue", typeof(int), typeof(ROGLoading),
            new PropertyMetadata(0, ProgressBarValueChangedEvent));
        //靜態方法-屬性值改變後事件
        static void ProgressBarValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Passes the new dependency property value through the CLR setter, so the forward-only
            // rule applies to bound values too.
            var AssignObject = dependencyObject as ROGLoading;

            //檢查物件成功後再判斷數值內容有無改變，把屬性值帶入
            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {

                    AssignObject.NowProgressBarValue = (int)args.NewValue;
                }
            }
        }
        #endregion

        public int NowProgressBarValue
        {
            get
            {
                return g_NowProgressBarValue;
            }
            set
            {
                // Values lower than or equal to the current one are ignored. For example, at 40,
                // setting 30 does nothing, while setting 60 jumps the counter to 60. After the
                // reset to 0 at completion, any positive value is accepted again.
                if (value > g_NowProgressBarValue)
                    g_NowProgressBarValue = value;
            }
        }
        public bool IsContinueDisplay
        {
            get
            {
                return g_IsContinueDisplay;
            }
            set
            {
                g_IsContinueDisplay = value;
            }
        }


        private string ProgressValueImage = string.Empty;
        private string BackgroundImage = string.Empty;
        /// <summary>
        /// Frame number for the background sequence. It runs from 1 to 138 and then wraps.
        /// </summary>
        private int PlayIndex = 1;
        private int g_NowProgressBarValue = 0;

        private DispatcherTimer FrameTimer;
        private DispatcherTimer ValueTimer;
        private bool g_IsContinueDisplay = true;




        private ImageBrush BackgroundBrush = new ImageBrush();


        public ROGLoading()
        {
            InitializeComponent();

            this.IsVisibleChanged += ROGLoading_IsVisibleChanged;
        }


        // 當此元件被呼叫時觸發
        private void ROGLoading_Loaded(object sender, RoutedEventArgs e)
        {

            // {0:D3} pads the frame number to three digits, so frame 7 gives loading007.png, and
            // {0:D2} pads the progress value, so 5 gives progress05.png. The tick handlers format
            // these strings, so they must be set before the timers run.
            BackgroundImage = ROGBase.UsedUIResourcePath + @"loading/loading{0:D3}.png";
            ProgressValueImage = ROGBase.UsedUIResourcePath + @"loading/progress{0:D2}.png";


            //avoid changing the control visibility is triggered this event twice
            if (this.Visibility == Visibility.Visible)
            {
                // The Visibility check keeps a control that loads hidden from starting its timers.
                // ROGLoading_IsVisibleChanged starts them once the control becomes visible.
                InitialTimer();
                FrameTimer.Start();
                ValueTimer.Start();
            }

            ROGComponent_ChangeSize();

            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;


        }

        /// <summary>
        /// Initial timer varibales
        /// </summary>
        private void InitialTimer()
        {
            // Both timers are created together, so a non-null FrameTimer means ValueTimer exists
            // too. Unloaded sets both back to null so that a later load recreates them.
            if (FrameTimer == null)
            {

                //loading background image
                FrameTimer = new DispatcherTimer();
                FrameTimer.Interval = new TimeSpan(0, 0, 0, 0, 50); // hours, minutes, seconds, millseconds
                FrameTimer.Tick += FrameTimer_Tick;

                //loading progressbar value
                ValueTimer = new DispatcherTimer();
                ValueTimer.Interval = new TimeSpan(0, 0, 0, 0, 100); // hours, minutes, seconds, millseconds
                ValueTimer.Tick += ValueTimer_Tick;
            }
        }

        private void ROGLoading_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                InitialTimer();
                FrameTimer.Start();
                ValueTimer.Start();
            }
            else
            {
                // FrameTimer is null when the control became hidden before any timer was created.
                if (FrameTimer != null)
                {
                    FrameTimer.Stop();
                    ValueTimer.Stop();
                }

            }
        }



        private void ValueTimer_Tick(object sender, EventArgs e)
        {
            // Only values from 1 to 96 are drawn, while 0 and 97 to 99 just advance. Starting from
            // 50 with no outside input, 100 is reached after 50 ticks, about 5 seconds. A value
            // above 100 keeps counting without display or notification.
            if (g_NowProgressBarValue <= 96 && g_NowProgressBarValue > 0)
            {
                this.ProgressBarValue.Content = string.Format("{0:D2}", g_NowProgressBarValue);
                var ImageSource = new BitmapImage();
                ImageSource.BeginInit();
                ImageSource.UriSource = new Uri(string.Format(ProgressValueImage, g_NowProgressBarValue));
                ImageSource.CacheOption = BitmapCacheOption.None;
                ImageSource.EndInit();
                this.PorgressBarValueImage.Source = ImageSource;
            }
            else if (g_NowProgressBarValue == 100)
            {
                ValueTimer.Stop();


                if (ROGControlNotifyCallback != null)
                    ROGControlNotifyCallback.Invoke(this, g_NowProgressBarValue);

                // The reset lets the setter accept new values and makes the next run count again
                // from the start.
                g_NowProgressBarValue = 0;


                return;
            }
            g_NowProgressBarValue++;


        }

        public void ROGComponent_ChangeSize()
        {

            // Height also uses WidthScale, so the control stays square. For example, at a scale of
            // 1.2, 183 gives 219.6 on both sides.
            this.Height = this.Width = 183 * ROGBase.WidthScale;

            ProgressBarValue.FontSize = 24 * ROGBase.WidthScale;

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (FrameTimer != null)
                FrameTimer.Stop();

            FrameTimer = null;

            if (ValueTimer != null)
                ValueTimer.Stop();

            ValueTimer = null;

            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;
        }


        private void FrameTimer_Tick(object sender, EventArgs e)
        {

            // 138 frames at 50 ms make one loop about 6.9 seconds long.
            if (PlayIndex > 138)
                PlayIndex = 1;

            var ImageSource = new BitmapImage();
            ImageSource.BeginInit();
            ImageSource.UriSource = new Uri(string.Format(BackgroundImage, PlayIndex));
            ImageSource.CacheOption = BitmapCacheOption.None;
            ImageSource.EndInit();
            // One ImageBrush is reused for every frame, and only its ImageSource changes.
            BackgroundBrush.ImageSource = ImageSource;
            this.Background = BackgroundBrush;

            PlayIndex++;


        }


    }
}
