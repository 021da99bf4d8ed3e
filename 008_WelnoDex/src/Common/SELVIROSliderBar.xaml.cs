/*
 * Implements a horizontal slider made of a track image, a draggable thumb image and a label that
 * shows the value, optionally with a unit. Minimum, current and maximum are kept both in
 * dependency properties and in private g_ fields. Each CLR setter updates its field, writes the
 * property, keeps the current value inside the range and, once the control is loaded, repositions
 * the thumb through ModifyScrollRang. Pressing the thumb attaches handlers to the parent window so
 * a drag keeps working outside the control. Drags and track clicks go through ComputerNewValue,
 * which maps the pointer's X to a value and raises ELVAVELControlEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoDex.Common
{
    public partial class SELVIROSliderBar : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Forwards subscriptions to the private delegate field. ComputerNewValue is its only
        /// caller, so the event fires for mouse input and carries the resulting CurrentValue, but
        /// does not fire for values set from code.
        /// </summary>
        public event ELVAVELControlEventHandler ELVAVELControlEvent
        {
            add
            {
                ELVAVELControlNotifyCallback += value;
            }
            remove
            {
                ELVAVELControlNotifyCallback -= value;
            }
        }


        private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;


        /// <summary>
        /// Its change callback sends values set by binding or styles through the MaximumValue
        /// setter, so g_MaximumValue and the thumb stay in step.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(double), typeof(SELVIROSliderBar), new PropertyMetadata((double)(0), new PropertyChangedCallback(MaximumValueChangedEvent)));

        /// <summary>
        /// When the change came from the setter itself, the nested call finds g_MinimumValue
        /// already equal and does nothing.
        /// </summary>
        private static void MinimumValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SELVIROSliderBar thisObject = dependencyObject as SELVIROSliderBar;
            if (thisObject != null)
                thisObject.MinimumValue = (double)args.NewValue;

        }

        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(double), typeof(SELVIROSliderBar), new PropertyMetadata((double)(0), new PropertyChangedCallback(MinimumValueChangedEvent)));

        /// <summary>
        /// The CurrentValue setter calls SetValue before it updates g_CurrentValue. That makes this
        /// nested call the one that stores the field and refreshes the label and thumb; the outer
        /// call then finds the two values equal and stops.
        /// </summary>
        private static void CurrentValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SELVIROSliderBar thisObject = dependencyObject as SELVIROSliderBar;
            if (thisObject != null)
                thisObject.CurrentValue = (double)args.NewValue;
        }

        private static void MaximumValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SELVIROSliderBar thisObject = dependencyObject as SELVIROSliderBar;
            if (thisObject != null)
                thisObject.MaximumValue = (double)args.NewValue;
        }

        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(double), typeof(SELVIROSliderBar), new PropertyMetadata((double)(0), new PropertyChangedCallback(CurrentValueChangedEvent)));

        public double MinimumValue
        {
            get
            {
                return (double)GetValue(MinimumValueProperty);
            }
            set
            {
                double tempValue = value;
                if (g_MinimumValue != tempValue)
                {
                    g_MinimumValue = tempValue;

                    SetValue(MinimumValueProperty, g_MinimumValue);
                    // Raising the minimum above the current value pulls the value up. For example,
                    // a value of 5 with a new minimum of 10 becomes 10.
                    if (g_CurrentValue < tempValue)
                    {
                        CurrentValue = tempValue;
                    }
                    // Before Loaded the slider images have no size, so the thumb is positioned
                    // later by ELVAVELComponent_ChangeSize.
                    if (this.IsLoaded)
                    {
                        ModifyScrollRang();
                    }
                }
            }
        }

        public double CurrentValue
        {
            get
            {
                return (double)GetValue(CurrentValueProperty);
            }
            set
            {
                double tempCurrentValue = value;
                // Clamping uses the stored range. While both bounds are still at their default of
                // 0, any value collapses to 0, so MaximumValue must be set before CurrentValue for
                // the value to stick.
                if (tempCurrentValue <= g_MinimumValue)
                {
                    tempCurrentValue = MinimumValue;
                }
                else if (tempCurrentValue >= g_MaximumValue)
                {
                    tempCurrentValue = g_MaximumValue;
                }

                SetValue(CurrentValueProperty, tempCurrentValue);

                // The label and thumb update only on a real change and only after Loaded. Before
                // that, ELVAVELComponent_Loaded fills the label from g_CurrentValue.
                if (tempCurrentValue != g_CurrentValue)
                {
                    g_CurrentValue = tempCurrentValue;
                    if (this.IsLoaded)
                    {
                        if (IsMarginUnit)
                        {
                            // With a unit the label shows the value followed by the unit, so 25
                            // and "%" give "25%".
                            DisplayValue.Content = g_CurrentValue + DisplayUnit;
                        }
                        else
                        {
                            DisplayValue.Content = g_CurrentValue.ToString();
                        }

                        ModifyScrollRang();
                    }
                }
            }
        }

        public double MaximumValue
        {
            get
            {
                return (double)GetValue(MaximumValueProperty);
            }
            set
            {
                if (g_MaximumValue != value)
                {
                    g_MaximumValue = value;

                    SetValue(MaximumValueProperty, g_MaximumValue);
                    // Lowering the maximum below the current value drags the value down with it.
                    if (g_CurrentValue > value)
                    {
                        CurrentValue = value;
                    }
                    if (this.IsLoaded)
                    {
                        ModifyScrollRang();
                    }
                }
            }
        }

        /// <summary>
        /// ELVAVELComponent_Loaded reads this, so it must be set before the control loads for the
        /// Unit label to appear and the width to drop to 390.
        /// </summary>
        public bool IsMarginUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Suffix appended to the label when IsMarginUnit is true; a null value appends nothing.
        /// </summary>
        public string DisplayUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Base width before scaling. ELVAVELComponent_Loaded lowers it to 390 when the unit label
        /// is shown.
        /// </summary>
        private double DEFAULT_CONTROL_WIDTH = 400;

        public SELVIROSliderBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the first images and label, then sizes the parts, which also places the thumb.
        /// After that it attaches the mouse handlers and subscribes to the shared size-change
        /// event. UserControl_Unloaded detaches this same set.
        /// </summary>
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            //Init
            ELVAVELSliderBarLine.Source = ELVAVELSliderBarImage.AvailableSliderBarImage[0];
            ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];

            if (IsMarginUnit)
            {
                DisplayValue.Content = g_CurrentValue + DisplayUnit;
                Unit.Visibility = Visibility.Visible;
                DEFAULT_CONTROL_WIDTH = 390;
            }
            else
            {
                DisplayValue.Content = g_CurrentValue.ToString();
            }

            // This gives the track a width, which ModifyScrollRang needs before it can place the
            // thumb.
            ELVAVELComponent_ChangeSize();
            //Event
            ELVAVELSliderBarDot.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            ELVAVELSliderBarDot.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            ELVAVELSliderBarDot.MouseEnter += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);


            ELVAVELSliderBarLine.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ELVAVELSliderBarLine_MouseLeftButtonDown);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);
            // The event is static, so this handler keeps the control reachable from ELVAVELBase
            // until Unloaded removes it.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);

            ELVAVELSliderBarDot.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            ELVAVELSliderBarDot.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
            ELVAVELSliderBarDot.MouseEnter -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseEnter);


            ELVAVELSliderBarLine.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELSliderBarLine_MouseLeftButtonDown);
            this.MouseLeave -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseLeave);

        }

        /// <summary>
        /// Puts the thumb back to its normal image, clearing the hover image that
        /// ELVAVELComponent_MouseEnter set.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
        }


        /// <summary>
        /// Clicking the track jumps the value to the clicked point. g_CurrentPosition is first
        /// synced to the thumb's offset so ComputerNewValue compares against the right reference.
        /// Nothing happens when the range is empty.
        /// </summary>
        private void ELVAVELSliderBarLine_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (g_MinimumValue != g_MaximumValue)
            {
                // X is taken relative to the whole control, the same origin that drags use.
                Point pt = e.GetPosition(this);
                g_CurrentPosition = g_DotImageMargin.Left;
                ComputerNewValue(pt);
            }
        }

        /// <summary>
        /// This handler is attached to the parent window only while a drag is active, so the thumb
        /// follows the pointer even outside the control.
        /// </summary>
        private void ELVAVELComponent_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IsScroll && g_MinimumValue != g_MaximumValue)
            {
                Point currentPoint = e.GetPosition(this);
                ComputerNewValue(currentPoint);
            }
        }

        /// <summary>
        /// When the pointer leaves the window during a drag, its last position is applied and the
        /// drag ends as if the button had been released.
        /// </summary>
        private void ParentWindow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (IsScroll)
            {
                ComputerNewValue(e.GetPosition(this));
                Window window = Window.GetWindow(this);
                window.MouseMove -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseMove);
                window.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                window.MouseLeave -= new System.Windows.Input.MouseEventHandler(ParentWindow_MouseLeave);
            }
            IsScroll = false;
            ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
        }

        private void ELVAVELComponent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[1];
        }

        /// <summary>
        /// Handles a press or release on the thumb and a release on the window. A press starts a
        /// drag: it shows the pressed image, sets IsScroll, attaches the window handlers and
        /// records the starting offset. A release reverses this. A release that reaches both thumb
        /// and window runs this twice, and removing handlers that are already gone has no effect.
        /// </summary>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Released)
            {
                ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
                IsScroll = false;
                Window window = Window.GetWindow(this);
                window.MouseMove -= new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseMove);
                window.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                window.MouseLeave -= new System.Windows.Input.MouseEventHandler(ParentWindow_MouseLeave);

            }
            else
            {
                ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[2];
                IsScroll = true;
                Window window = Window.GetWindow(this);
                window.MouseMove += new System.Windows.Input.MouseEventHandler(ELVAVELComponent_MouseMove);
                window.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
                window.MouseLeave += new System.Windows.Input.MouseEventHandler(ParentWindow_MouseLeave);
                g_CurrentPosition = g_DotImageMargin.Left;
                lastPoint = e.GetPosition(this);
            }

        }

        #region Modify Size

        /// <summary>
        /// Rescales each part from its design size using ELVAVELBase.WidthScale and HeightScale,
        /// then re-places the thumb. It is public and hooked to
        /// ELVAVELBase.ELVAVELControlSizeChangeEvent. For example, a WidthScale of 1.5 gives a 435
        /// px track and a 73.5 px thumb.
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            //Height Comomn settings
            this.Height = 54 * ELVAVELBase.HeightScale;
            this.Width = DEFAULT_CONTROL_WIDTH * ELVAVELBase.WidthScale;

            ELVAVELSliderBarLine.Width = 290 * ELVAVELBase.WidthScale;
            ELVAVELSliderBarDot.Height = ELVAVELSliderBarLine.Height = 20 * ELVAVELBase.HeightScale;
            ELVAVELSliderBarDot.Width = 49 * ELVAVELBase.WidthScale;
            // The whole track width is the drag span. ModifyScrollRang and ComputerNewValue
            // subtract the thumb width so that the thumb's left edge stops at the far end.
            g_TotalMoveDistance = ELVAVELSliderBarLine.Width;
            Unit.FontSize = 20 * ELVAVELBase.WidthScale;
            DisplayValue.FontSize = 18 * ELVAVELBase.WidthScale;
            if (IsMarginUnit)
            {
                DisplayValue.Width = 70 * ELVAVELBase.WidthScale;
            }
            else
            {
                DisplayValue.Width = 58 * ELVAVELBase.WidthScale;
            }

            DisplayValue.Height = 44 * ELVAVELBase.HeightScale;

            lastPoint.X = 0;
            lastPoint.Y = 0;

            ModifyScrollRang();
        }
        #endregion

        #region Common
        private Point lastPoint;
        private bool IsScroll;
        /// <summary>
        /// Track width in pixels, set by ELVAVELComponent_ChangeSize.
        /// </summary>
        private double g_TotalMoveDistance;
        /// <summary>
        /// Pixels per value unit. ModifyScrollRang computes it, and ComputerNewValue uses it to
        /// turn X back into a value.
        /// </summary>
        private double g_StepLength;
        /// <summary>
        /// Thumb offset that serves as the reference point for the next pointer position.
        /// </summary>
        private double g_CurrentPosition;
        private double g_LastPosition = -1;
        /// <summary>
        /// Working copy of the thumb margin. Only Left is changed, and then the whole Thickness is
        /// assigned to the thumb.
        /// </summary>
        private Thickness g_DotImageMargin;
        /// <summary>
        /// Backing copies of the range and the value. The setters compare against these fields, not
        /// the dependency properties, to detect a change.
        /// </summary>
        private double g_MinimumValue;
        private double g_CurrentValue;
        private double g_MaximumValue;


        /// <summary>
        /// Switches the thumb between the normal image and the disabled image (index 3) to match
        /// the new IsEnabled value.
        /// </summary>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[0];
            }
            else
            {
                ELVAVELSliderBarDot.Source = ELVAVELSliderBarImage.ThumbImage[3];
            }
        }


        /// <summary>
        /// Recomputes pixels per value unit and places the thumb. For example, a 290 px track, a 49
        /// px thumb and a range of 0..100 give (290-49)/100, about 2.41 px per unit.
        /// </summary>
        private void ModifyScrollRang()
        {
            // Width stays NaN until ELVAVELComponent_ChangeSize assigns it, so nothing is placed
            // before then.
            if (!Double.IsNaN(ELVAVELSliderBarLine.Width))
            {
                //Width is not avaliable for element in the begining of startup
                g_StepLength = g_MaximumValue - g_MinimumValue;
                // An empty or inverted range has no meaningful step, so the track width is used
                // instead and the division below never divides by zero.
                if (g_StepLength <= 0)
                {
                    g_StepLength = g_TotalMoveDistance;
                }
                else
                {
                    g_StepLength = (g_TotalMoveDistance - ELVAVELSliderBarDot.Width) / g_StepLength;
                }

                double valueStep = g_CurrentValue - g_MinimumValue;
                // Continuing the example, a value of 50 puts the thumb 50 × 2.41 = 120.5 px from
                // the left. An empty range pins the thumb to the left and disables the control at
                // half opacity.
                if (g_MaximumValue <= g_MinimumValue)
                {
                    g_DotImageMargin.Left = 0;
                    this.IsEnabled = false;
                    this.Opacity = 0.5;
                }
                else if (g_CurrentValue == g_MaximumValue)
                {
                    // At the maximum, the thumb's left edge sits at the track width minus the
                    // thumb width, which is 241 px in the example.
                    g_DotImageMargin.Left = g_TotalMoveDistance - ELVAVELSliderBarDot.Width;
                    this.IsEnabled = true;
                    this.Opacity = 1;
                }
                else if (g_CurrentValue == g_MinimumValue)
                {
                    g_DotImageMargin.Left = 0;

                    this.IsEnabled = true;
                    this.Opacity = 1;
                }
                else if (valueStep > 0)
                {
                    g_DotImageMargin.Left = valueStep * g_StepLength;
                    this.IsEnabled = true;
                    this.Opacity = 1;
                }
                ELVAVELSliderBarDot.Margin = g_DotImageMargin;
            }
        }


        /// <summary>
        /// Blocks moves to the right once the value is already at the maximum, judged against
        /// g_CurrentPosition. Leftward moves, and any move while below the maximum, are allowed.
        /// </summary>
        private bool CanMoveDot(double NextPositon)
        {
            if ((g_CurrentValue == g_MaximumValue) && (((NextPositon - g_CurrentPosition) > 0)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns a pointer X, measured from the control's left edge, into CurrentValue and then
        /// notifies subscribers. An X at or below 0 gives the minimum, an X at or past the track
        /// width minus the thumb width gives the maximum, and anything between gives floor(X /
        /// step) + minimum. Subscribers are notified even when X equals the previous position, but
        /// not when CanMoveDot rejects the move.
        /// </summary>
        private void ComputerNewValue(Point newPoint)
        {
            double NextPositon;
            NextPositon = newPoint.X;
            if (!CanMoveDot(NextPositon))
                return;

            if (NextPositon <= 0)
            {
                g_CurrentPosition = 0;
                CurrentValue = g_MinimumValue;
            }
            else if (g_CurrentPosition != NextPositon)
            {
                // With the example sizes pot is 241, so X = 300 lands on the maximum.
                double pot = g_TotalMoveDistance - ELVAVELSliderBarDot.Width;
                if (NextPositon < pot)
                {
                    // Floor keeps values whole. For example, X = 100 with a step of 2.41 gives 41
                    // + minimum.
                    double Value = Math.Floor(NextPositon / g_StepLength) + g_MinimumValue;
                    g_LastPosition = g_CurrentPosition;
                    if (Value < g_MaximumValue)
                    {
                        g_CurrentPosition = NextPositon;
                        CurrentValue = Value;
                    }
                    else
                    {
                        g_CurrentPosition = pot;
                        CurrentValue = g_MaximumValue;
                    }
                }
                else
                {
                    // Past the usable span the value snaps to the maximum, and the stored position
                    // becomes the full track width.
                    g_CurrentPosition = g_TotalMoveDistance;
                    CurrentValue = g_MaximumValue;
                }

                lastPoint = newPoint;
            }

            if (ELVAVELControlNotifyCallback != null)
            {
                ELVAVELControlNotifyCallback.Invoke(this,
                     CurrentValue);
            }
        }
        #endregion
    }
}
