/*
 * Draws a horizontal slider that maps a value between MinimumValue and MaximumValue onto a track,
 * with a mask image that stops the thumb at AvailableValue. Dependency property callbacks pass
 * bound values into the CLR setters. The setters keep private g_ copies, clamp them and, once the
 * control is loaded, redraw through ModifyScrollRang and AdjustBarMaskRang. Pressing the thumb
 * hooks mouse events on the parent window so dragging goes on outside the thumb, and releasing or
 * leaving the window unhooks them. Each pointer position goes through ComputerNewValue, which
 * turns pixels into a rounded value, sets CurrentValue and raises ROGControlEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    /// <summary>
    /// Interaction logic for ROGCPUSliderBar.xaml
    /// </summary>
    public partial class ROGCPUSliderBar : UserControl
    {
        #region Dependency Property
        //事件
        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(double), typeof(ROGCPUSliderBar),
                new PropertyMetadata(new PropertyChangedCallback(MaximumValueChangedEvent)));
        /// <summary>
        /// Upper limit the thumb can be dragged to; AvailableValue caps it at MaximumValue when
        /// MaximumValue is positive.
        /// </summary>
        public static readonly DependencyProperty AvailableValueProperty =
            DependencyProperty.Register("AvailableValue", typeof(double), typeof(ROGCPUSliderBar),
                new PropertyMetadata(new PropertyChangedCallback(AvailableValueChangedEvent)));
        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.Register("MinimumValue", typeof(double), typeof(ROGCPUSliderBar),
                new PropertyMetadata(new PropertyChangedCallback(MinimumValueChangedEvent)));
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register("CurrentValue", typeof(double), typeof(ROGCPUSliderBar),
                new PropertyMetadata(new PropertyChangedCallback(CurrentValueChangedEvent)));
        /// <summary>
        /// Unit is the only property with an explicit default, an empty string.
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register("Unit", typeof(String), typeof(ROGCPUSliderBar),
                new PropertyMetadata(String.Empty, new PropertyChangedCallback(UnitChangedEvent)));


        /// <summary>
        /// Each change callback below passes the new value to the matching CLR setter, so the
        /// private field and the labels follow bindings. The setter then calls SetValue with the
        /// same value, which raises no further callback, so the round trip ends.
        /// </summary>
        private static void UnitChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGCPUSliderBar ROGComponent = dependencyObject as ROGCPUSliderBar;
            if (ROGComponent != null)
            {
                ROGComponent.Unit = args.NewValue.ToString();
            }
        }

        private static void MinimumValueChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGCPUSliderBar ROGComponent = dependencyObject as ROGCPUSliderBar;
            if (ROGComponent != null)
            {
                ROGComponent.MinimumValue = (double)args.NewValue;
            }
        }

        /// <summary>
        /// The CurrentValue setter may clamp, so its SetValue can store a different value. That
        /// raises this callback once more with the clamped value, which then stays as it is.
        /// </summary>
        private static void CurrentValueChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGCPUSliderBar ROGComponent = dependencyObject as ROGCPUSliderBar;
            if (ROGComponent != null)
            {
                ROGComponent.CurrentValue = (double)args.NewValue;
            }
        }

        private static void MaximumValueChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGCPUSliderBar ROGComponent = dependencyObject as ROGCPUSliderBar;
            if (ROGComponent != null)
            {
                ROGComponent.MaximumValue = (double)args.NewValue;
            }
        }

        private static void AvailableValueChangedEvent(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            ROGCPUSliderBar ROGComponent = dependencyObject as ROGCPUSliderBar;
            if (ROGComponent != null)
            {
                ROGComponent.AvailableValue = (double)args.NewValue;
            }
        }
        #endregion

        //定義Dependency Property
        //可用範圍
        //事件觸發時通知主程式最後所調整的值
        public event ROGControlEventHandler ROGControlEvent
        {
            // The accessors forward to a private event, so only this class can raise it.
            add { ROGControlNotifyCallback += value; }
            remove { ROGControlNotifyCallback -= value; }
        }
        /// <summary>
        /// Raised from ComputerNewValue with this control and the new current value.
        /// </summary>
        private event ROGControlEventHandler ROGControlNotifyCallback;

        private Thickness g_DisplayMargin;                  //Display Label移動偏移計算
        private Point lastPoint;
        /// <summary>
        /// Track length in pixels, taken from the background width in ROGComponent_ChangeSize.
        /// </summary>
        private double g_TotalMoveDistance;                 //滑動桿總計滑動距離
        /// <summary>
        /// Mask width in pixels, from the track start to the thumb's right edge when the value is
        /// AvailableValue.
        /// </summary>
        private double g_AvailableMoveDistance;             //遮罩移動距離
        /// <summary>
        /// Pixels per unit of value once ModifyScrollRang has run, or the whole track width when
        /// MaximumValue equals MinimumValue.
        /// </summary>
        private double g_StepLength;                        //調整播放進度時，目前滑動長度可表示多少百分比
        /// <summary>
        /// Holds the thumb position that ComputerNewValue is about to replace.
        /// </summary>
        private double g_LastPosition = -1;                 //判斷長時間
        /// <summary>
        /// Thumb left offset used by pointer handling; CanMoveDot measures direction against it.
        /// </summary>
        private double g_CurrentPosition;                   //目前位置
        /// <summary>
        /// True from a press on the thumb until release or until the pointer leaves the window;
        /// MouseMove acts only while it is set.
        /// </summary>
        private bool IsScroll = false;                      //滾軸已按下並拉動滾軸操作

        /// <summary>
        /// Margin given to the thumb; only Left changes.
        /// </summary>
        private Thickness g_DotImageMargin;                 //滾軸背景滾動偏移計算
        /// <summary>
        /// These fields are private copies of the dependency properties, read by the layout math;
        /// the setters keep them in step.
        /// </summary>
        private double g_MinimumValue;                     //最小值
        private double g_CurrentValue;                     //目前所設定的值
        private double g_MaximumValue;                     //最大值
        private double g_AvailableValue;                   //可用數值
        private String g_Unit = string.Empty;              //顯示區要所帶的最後單位


        //ROGCPUSliderBar初始化
        public ROGCPUSliderBar()
        {
            InitializeComponent();
        }

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {
            #region 定義介面顯示圖檔
            ROGSliderBarBackground.Source = ELVAVELSliderBarImage.SilderBarImage[0];
            ROGSliderBarLineImage.Source = ELVAVELSliderBarImage.AvailableSliderBarImage[0];
            // Images are set before the layout calls below because AdjustBarMaskRang does nothing
            // while the thumb Source is null.
            ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
            #endregion
            #region 調整所有物件大小
            // Sizing comes first so that g_TotalMoveDistance is known before the thumb is placed.
            ROGComponent_ChangeSize();
            #endregion
            #region 檢查限制值與畫面顯示
            // Values set before loading only updated the fields, so both labels are written here.
            DisplayMaxValue.Content = "MAX : " + g_MaximumValue.ToString() + " X";
            DisplayValue.Content = g_CurrentValue + " " + Unit;
            #endregion
            #region 初始介面顯示設定
            // On first load this mask pass uses whatever g_StepLength holds (0 on a new control);
            // ModifyScrollRang then recomputes the step and redraws the mask.
            AdjustBarMaskRang();
            ModifyScrollRang();
            #endregion
            #region 滾動桿事件
            //滾動條滑鼠事件
            ROGSliderBarDot.MouseLeftButtonDown += new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            // Press and release both go to one handler, which branches on ButtonState.
            ROGSliderBarDot.MouseLeftButtonUp += new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            ROGSliderBarDot.MouseEnter += new MouseEventHandler(ROGComponent_MouseEnter);
            //滾動條背景可移動範圍滑鼠事件
            ROGSliderBarLine.MouseLeftButtonDown += new MouseButtonEventHandler(ROGSliderBarLine_MouseLeftButtonDown);
            this.MouseLeave += new MouseEventHandler(ROGComponent_MouseLeave);
            // The event is static, so it keeps this control referenced until Unloaded removes the
            // handler.
            ROGBase.ROGControlSizeChangeEvent += new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
            #endregion
        }

        private void ROGComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the normal thumb image even while a drag is in progress.
            ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
        }

        /// <summary>
        /// A click on the mask moves the thumb to the clicked point. It is ignored when
        /// MinimumValue equals AvailableValue, because then there is no room to move.
        /// </summary>
        private void ROGSliderBarLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (g_MinimumValue != g_AvailableValue)
            {
                Point newPoint = e.GetPosition(this);
                // Seeds the position from the thumb's present margin so CanMoveDot compares
                // against where the thumb is now.
                g_CurrentPosition = g_DotImageMargin.Left;
                ComputerNewValue(newPoint);
            }
        }

        private void ROGComponent_MouseMove(object sender, MouseEventArgs e)
        {
            // Subscribed on the parent window only for the length of a drag.
            if (IsScroll && g_MinimumValue != g_AvailableValue)
            {
                ComputerNewValue(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Leaving the window ends the drag: the last pointer position is applied first, then the
        /// window handlers are removed.
        /// </summary>
        private void ParentWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsScroll)
            {
                ComputerNewValue(e.GetPosition(this));
                Window parentWindow = System.Windows.Window.GetWindow(this);
                // Removing with a new delegate works because delegates with the same target and
                // method are equal.
                parentWindow.MouseMove -= new MouseEventHandler(ROGComponent_MouseMove);
                parentWindow.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
                parentWindow.MouseLeave -= new MouseEventHandler(ParentWindow_MouseLeave);
            }
            IsScroll = false;
            ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
        }

        private void ROGComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[1];
        }

        private void ROGComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // A release can come from the thumb itself or from the window's
            // PreviewMouseLeftButtonUp, which is hooked during a drag.
            if (e.ButtonState == MouseButtonState.Released)
            {
                ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
                IsScroll = false;
                Window parentWindow = System.Windows.Window.GetWindow(this);
                parentWindow.MouseMove -= new MouseEventHandler(ROGComponent_MouseMove);
                parentWindow.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
                parentWindow.MouseLeave -= new MouseEventHandler(ParentWindow_MouseLeave);
            }
            else
            {
                ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[2];
                IsScroll = true;
                // Seeds the start position for CanMoveDot's direction check.
                g_CurrentPosition = g_DotImageMargin.Left;
                lastPoint = e.GetPosition(this);
                Window parentWindow = System.Windows.Window.GetWindow(this);
                // Hooking the window rather than the thumb keeps move and release events arriving
                // once the pointer leaves the thumb.
                parentWindow.MouseMove += new MouseEventHandler(ROGComponent_MouseMove);
                parentWindow.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
                parentWindow.MouseLeave += new MouseEventHandler(ParentWindow_MouseLeave);
            }
        }

        public void ROGComponent_ChangeSize()
        {
            #region 所有元件大小調整
            // At scale 1 the control is 460 by 50, the track 290 wide and the thumb 49 by 20.
            this.Height = 50F * ROGBase.HeightScale;
            this.Width = 460F * ROGBase.WidthScale;
            ROGSliderBarBackground.Width = 290F * ROGBase.WidthScale;
            ROGSliderBarDot.Height = ROGSliderBarLine.Height = ROGSliderBarBackground.Height = 20F * ROGBase.HeightScale;
            ROGSliderBarDot.Width = 49F * ROGBase.WidthScale;
            #endregion
            #region 進度條最大長度計算
            // Margin and font size for the labels scale with width as well.
            g_TotalMoveDistance = ROGSliderBarBackground.Width;
            g_DisplayMargin.Left = 10 * ROGBase.WidthScale;
            DisplayValue.Margin = g_DisplayMargin;
            DisplayMaxValue.Margin = g_DisplayMargin;
            DisplayMaxValue.FontSize = DisplayValue.FontSize = 18F * ROGBase.WidthScale;
            #endregion
            #region 透明Button初底位置清空
            lastPoint.X = 0;
            lastPoint.Y = 0;
            #endregion
            // The thumb and mask are placed again for the new track width.
            ModifyScrollRang();
        }

        //執行緒離開後清除所有Event
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the subscriptions made in Loaded, so a later Loaded does not add them twice.
            // The window-level drag handlers are removed only on release or window leave.
            ROGBase.ROGControlSizeChangeEvent -= new ROGControlSizeChangeDelegate(ROGComponent_ChangeSize);
            ROGSliderBarDot.MouseLeftButtonDown -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            ROGSliderBarDot.MouseLeftButtonUp -= new MouseButtonEventHandler(ROGComponent_MouseLeftButtonStatus);
            ROGSliderBarDot.MouseEnter -= new MouseEventHandler(ROGComponent_MouseEnter);
            //滾動條背景可移動範圍滑鼠事件
            ROGSliderBarLine.MouseLeftButtonDown -= new MouseButtonEventHandler(ROGSliderBarLine_MouseLeftButtonDown);
            this.MouseLeave -= new MouseEventHandler(ROGComponent_MouseLeave);
        }

        //判斷是否約定與未開啟時的介面顯示狀況
        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Index 1 of the mask images and index 3 of the thumb images are the disabled look;
            // index 0 is the enabled look.
            if ((bool)e.NewValue)
            {
                ROGSliderBarLineImage.Source = ELVAVELSliderBarImage.AvailableSliderBarImage[0];
                ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
            }
            else
            {
                ROGSliderBarLineImage.Source = ELVAVELSliderBarImage.AvailableSliderBarImage[1];
                ROGSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[3];
            }
        }
        //調整滑動偏移位置
        private void ModifyScrollRang()
        {
            // Does nothing until the background has a width, that is, until
            // ROGComponent_ChangeSize has run.
            if (!Double.IsNaN(ROGSliderBarBackground.Width))
            {
                g_StepLength = g_MaximumValue - g_MinimumValue;
                if (g_StepLength == 0)
                {
                    g_StepLength = g_TotalMoveDistance;
                }
                else
                {
                    // Example at scale 1: a 290 px track, a 49 px thumb, Minimum 0 and Maximum 10
                    // give (290 - 49) / 10 = 24.1 px per unit.
                    g_StepLength = (g_TotalMoveDistance - ROGSliderBarDot.Width) / g_StepLength;
                }
                //調整背景遮罩
                AdjustBarMaskRang();
                double CurrentPosition = g_CurrentValue - g_MinimumValue;
                // The end values are placed exactly: at MaximumValue the thumb's right edge meets
                // the track end, and at MinimumValue it sits at 0.
                if (g_CurrentValue == g_MaximumValue)
                {
                    g_DotImageMargin.Left = g_TotalMoveDistance - ROGSliderBarDot.Width;
                }
                else if (g_CurrentValue == g_MinimumValue)
                {
                    g_DotImageMargin.Left = 0;
                }
                else if (CurrentPosition > 0)
                {
                    // Example: CurrentValue 3 with the step above puts the thumb at about 72.3 px.
                    g_DotImageMargin.Left = CurrentPosition * g_StepLength;
                }
                // The thumb margin is applied here for every branch; when CurrentPosition is not
                // positive and no end matched, it keeps its previous Left.
                ROGSliderBarDot.Margin = g_DotImageMargin;
            }
        }

        //遮罩調整
        private void AdjustBarMaskRang()
        {
            // Uses the current g_StepLength, so the mask matches a new range only when this runs
            // after the step is recomputed.
            if (ROGSliderBarDot.Source != null && !Double.IsNaN(ROGSliderBarDot.Width))
            {
                // The mask reaches the thumb's right edge at AvailableValue. Example: Available 5,
                // Minimum 0, step 24.1 and thumb 49 give 5 * 24.1 + 49 ≈ 169.5 px. Negative
                // results are clamped to zero.
                g_AvailableMoveDistance = (g_AvailableValue - g_MinimumValue) * g_StepLength + ROGSliderBarDot.Width;
                if (g_AvailableMoveDistance < 0)
                {
                    g_AvailableMoveDistance = 0;
                }
                ROGSliderBarLine.Width = g_AvailableMoveDistance;
            }
        }

        //判斷透明Button是否超過最大範圍
        private bool CanMoveDot(double NextPositon)
        {
            // Blocks only a move to the right once the value already equals AvailableValue.
            // Example: value 5 = available, position 120.5, pointer at 130 gives false; a pointer
            // at 100 is allowed.
            if (g_CurrentValue == g_AvailableValue && NextPositon - g_CurrentPosition > 0)
                return false;
            return true;
        }

        //計算目前位置是能大概應該表示的數值
        private void ComputerNewValue(Point newPoint)
        {
            double x = newPoint.X;
            // Returning here also skips the notification at the end.
            if (!CanMoveDot(x))  //如果已經是最高值
            {
                return;
            }
            // A pointer at or left of the control's left edge sets the minimum value.
            if (x <= 0)
            {
                g_DotImageMargin.Left = g_CurrentPosition = 0;
                CurrentValue = g_MinimumValue;
            }
            else if (g_CurrentPosition != x)   //如果大於0以後
            {
                // Last thumb-left offset inside the mask. Example: a mask of 169.5 and a thumb of
                // 49 give 120.5.
                double totalX = g_AvailableMoveDistance - ROGSliderBarDot.Width;
                if (x < totalX) //如果小於最大值-滾軸大小為止
                {
                    // Example: x 100 with step 24.1 gives round(4.15) = 4, plus Minimum.
                    // Math.Round sends halves to the even number.
                    double tmp = (Math.Round(x / g_StepLength) + g_MinimumValue);
                    g_LastPosition = g_CurrentPosition;
                    if (tmp == g_AvailableValue)           //滾動長度計算商數為可用值，則顯示該數值最大值
                    {
                        g_CurrentPosition = totalX;
                        CurrentValue = g_AvailableValue;
                    }
                    else if (tmp == g_MinimumValue)       //滾動長度計算商數為最小值，則顯示該數值最小值
                    {
                        g_CurrentPosition = 0;
                        CurrentValue = g_MinimumValue;
                    }
                    // This check always runs after the one above and sets the final result. Below
                    // AvailableValue it keeps x and the rounded value; otherwise the thumb goes to
                    // totalX with AvailableValue. Example: x 100 gives tmp 4, which is less than
                    // 5, so the value is 4.
                    if (tmp < g_AvailableValue)            //滾動長度計算商數小於可用值，可以正常顯示
                    {
                        g_CurrentPosition = x;
                        CurrentValue = tmp;
                    }
                    else
                    {
                        g_CurrentPosition = totalX;
                        CurrentValue = g_AvailableValue;
                    }
                }
                else        //如果超過最大值
                {
                    // At or past the mask's usable end the value snaps to AvailableValue.
                    g_CurrentPosition = g_AvailableMoveDistance;
                    CurrentValue = g_AvailableValue;
                }
                lastPoint = newPoint;       //儲存目前狀態
            }

            // Raised after every call that passes CanMoveDot, including ones where the value did
            // not change.
            if (ROGControlNotifyCallback != null)
                ROGControlNotifyCallback(this, g_CurrentValue);
        }

        //屬性註冊
        //定義最大值及字串顯示最後的值離開時所設定的標準值
        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set
            {
                double minimumValue = value;
                // Raising the minimum above the current value pushes the value up through its
                // setter, which redraws. Otherwise the control redraws directly.
                if (g_MinimumValue != minimumValue)
                {
                    g_MinimumValue = minimumValue;
                    SetValue(MinimumValueProperty, g_MinimumValue);
                    if (g_CurrentValue < minimumValue)
                    {
                        CurrentValue = minimumValue;
                    }
                    else
                    {
                        // Before loading only the value is stored; Loaded draws it.
                        if (IsLoaded)
                        {
                            ModifyScrollRang();
                        }
                    }
                }
            }
        }

        //定義目前數值
        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set
            {
                double _currentValue = value;
                // Clamps against the private fields. Example with Minimum 0 and Maximum 10: 12
                // becomes 10 and -3 becomes 0. If this is set before MaximumValue, it is clamped
                // against the older maximum, which is 0 on a new control.
                if (_currentValue <= g_MinimumValue)
                {
                    _currentValue = MinimumValue;
                }
                else if (_currentValue >= g_MaximumValue)
                {
                    _currentValue = g_MaximumValue;
                }
                SetValue(CurrentValueProperty, _currentValue);
                g_CurrentValue = _currentValue;
                if (IsLoaded)
                {
                    // The label shows the clamped value followed by Unit.
                    DisplayValue.Content = _currentValue + " " + Unit;
                    ModifyScrollRang();
                }
            }
        }

        //定義最大值
        public double MaximumValue
        {
            get { return (double)GetValue(MaximumValueProperty); }
            set
            {
                if (g_MaximumValue != value)
                {
                    g_MaximumValue = value;
                    SetValue(MaximumValueProperty, value);
                    if (IsLoaded)
                    {
                        // Changing the maximum rewrites the label and redraws, but does not clamp
                        // CurrentValue or AvailableValue again.
                        DisplayMaxValue.Content = "MAX : " + g_MaximumValue.ToString() + " X";
                        ModifyScrollRang();
                    }
                }
            }
        }

        //定義可用數值
        public double AvailableValue
        {
            get { return (double)GetValue(AvailableValueProperty); }
            set
            {
                if (g_AvailableValue != value)
                {
                    // When MaximumValue is positive, a larger value is cut down to the maximum's
                    // integer part. Example: maximum 7.5 and value 9 give 7. With a maximum of 0
                    // or less there is no cap.
                    if (g_MaximumValue > 0 && g_MaximumValue < value)
                    {
                        value = (int)Math.Floor(g_MaximumValue);
                    }
                    g_AvailableValue = value;
                    SetValue(AvailableValueProperty, value);
                    if (IsLoaded)
                    {
                        ModifyScrollRang();
                    }
                }
            }
        }

        //定義單位
        public String Unit
        {
            // Reads the private field rather than the dependency property; the change callback
            // keeps the two in step.
            get { return g_Unit; }
            set
            {
                g_Unit = value;
                if (IsLoaded)
                {
                    DisplayValue.Content = g_CurrentValue + " " + Unit;
                }
            }
        }
    }
}
