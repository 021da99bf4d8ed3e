namespace WelnoDex.Common
{
    using TelvoTro;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ELVAVELCommonSliderBar.xaml
    /// </summary>
    public partial class ELVAVELCommonSliderBar
    {
        private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;

        public bool IsMarginUnit { get; set; }

        public string DisplayUnit { get; set; }

        public event ELVAVELControlEventHandler ELVAVELControlEvent
        {
            add { ELVAVELControlNotifyCallback += value; }
            remove { ELVAVELControlNotifyCallback -= value; }
        }

        #region private element

        private Point lastPoint;

        private double g_TotalMoveDistance;

        private double g_StepLength;

        private double g_CurrentPosition = 0;

        private bool IsScroll = false;

        private Thickness g_DotImageMargin;

        private double DEFAULT_CONTROL_WIDTH = 510;

        private double g_LastPosition = -1;

        private double g_MinimumValue;

        private double g_CurrentValue;

        private double g_MaximumValue;

        #endregion

        public ELVAVELCommonSliderBar()
        {
            InitializeComponent();
        }

        #region Control Event

        /// <summary>
        /// Load function when the control is loaded into window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // The images have to be assigned before ChangeSize runs. The fill-line update skips
            // its work while the dot has no image.
            this.ELVAVELSliderBarLineImage.Source = ELVAVELCommonSliderBarClass.AvailableSliderBarImage[0];
            this.ELVAVELSliderBarBackground.Source = ELVAVELCommonSliderBarClass.SilderBarImage[0];
            this.ELVAVELSliderBarDot.Source = ELVAVELCommonSliderBarClass.ThumbImage[0];
            this.ELVAVELComponent_ChangeSize();

            this.ELVAVELSliderBarDot.MouseLeftButtonDown += this.ELVAVELComponent_MouseLeftButtonStatus;
            this.ELVAVELSliderBarDot.MouseLeftButtonUp += this.ELVAVELComponent_MouseLeftButtonStatus;
            this.ELVAVELSliderBarDot.MouseEnter += this.ELVAVELComponent_MouseEnter;
            this.ELVAVELSliderBarLine.MouseLeftButtonDown += this.ELVAVELSliderBarLine_MouseLeftButtonDown;
            this.MouseLeave += this.ELVAVELComponent_MouseLeave;

            // The resolution event is static, so this subscription holds a reference to the
            // control until Unloaded removes it.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += this.ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// Unload function when user controller has been unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= this.ELVAVELComponent_ChangeSize;
            this.ELVAVELSliderBarDot.MouseLeftButtonDown -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.ELVAVELSliderBarDot.MouseLeftButtonUp -= this.ELVAVELComponent_MouseLeftButtonStatus;
            this.ELVAVELSliderBarDot.MouseEnter -= this.ELVAVELComponent_MouseEnter;
            this.ELVAVELSliderBarLine.MouseLeftButtonDown -= this.ELVAVELSliderBarLine_MouseLeftButtonDown;
            this.MouseLeave -= this.ELVAVELComponent_MouseLeave;
        }

        /// <summary>
        /// MouseLeave event for the Control
        /// When mouse left the display area of the control, recover the slider bar image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ELVAVELSliderBarDot.Source = (ELVAVELSliderBarImage.ThumbImage[0]);
        }

        /// <summary>
        /// MouseLeftButtonDown event for the slider bar.
        /// Calculate new position and value when user click the slider bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELSliderBarLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.g_MinimumValue != this.g_MaximumValue)
            {
                var clickPoint = e.GetPosition(this);
                // The remembered position is synced to the dot before the click is converted. This
                // lets the at-maximum check compare against the dot's real place.
                this.g_CurrentPosition = this.g_DotImageMargin.Left;
                this.ComputerNewValue(clickPoint);
            }
        }

        /// <summary>
        /// To update background image position of the slider bar
        /// </summary>
        /// <param name="g_AvailableValue"></param>
        private void AdjustBarMaskRang(double g_AvailableValue)
        {
            // The line width depends on the dot width, so nothing is done until the dot has an
            // image and a set width.
            if (this.ELVAVELSliderBarDot.Source != null && !Double.IsNaN(this.ELVAVELSliderBarDot.Width))
            {
                // This is the width of the filled part of the track, up to the right edge of the
                // dot. With a minimum of 0, a value of 50 and a step of 3.76: 50 × 3.76 + 49 =
                // 237, and the line is then set to 232. The line never goes below 0, also after
                // the 5 px inset is taken off.
                double g_Width = (g_AvailableValue - this.g_MinimumValue) * g_StepLength + this.ELVAVELSliderBarDot.Width;
                if (g_Width < 0)
                {
                    g_Width = 0;
                }
                this.ELVAVELSliderBarLine.Width = Math.Max(0, g_Width - 5);
            }
        }

        /// <summary>
        /// MouseMove event to the slider bar.
        /// Calculates new position and value when mouse moves from the slider bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELComponent_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsScroll && this.g_MinimumValue != this.g_MaximumValue)
            {
                var clickPoint = e.GetPosition(this);
                this.ComputerNewValue(clickPoint);
            }
        }

        /// <summary>
        /// MouseLeave event to the parent window.
        /// When mouse moves out of the parent window, the status of the slider changes to normal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.IsScroll)
            {
                // The value is taken at the point where the pointer left the window, and then the
                // window-wide drag handlers are removed.
                this.ComputerNewValue(e.GetPosition(this));
                Window window    = Window.GetWindow(this);
                window.MouseMove      -= this.ELVAVELComponent_MouseMove;
                window.MouseLeftButtonUp  -= this.ELVAVELComponent_MouseLeftButtonStatus;
                window.MouseLeave     -= this.ParentWindow_MouseLeave;
            }
            this.IsScroll = false;
            this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[0]);
        }

        /// <summary>
        /// MouseEnter event: Normal - > ON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[1]);
        }

        /// <summary>
        /// MouseLeftButtonDown event: ON - > ACT
        /// MouseLeftButtonUp event: (OUT - > Window) - > Normal
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[0]);
                this.IsScroll          = false;
                Window window          = Window.GetWindow(this);
                window.MouseMove              -= this.ELVAVELComponent_MouseMove;
                window.MouseLeftButtonUp          -= this.ELVAVELComponent_MouseLeftButtonStatus;
                window.MouseLeave             -= this.ParentWindow_MouseLeave;
            }
            else
            {
                this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[2]);
                this.IsScroll          = true;
                Window window          = Window.GetWindow(this);
                // While the button is held, move, release and leave events are taken from the
                // whole window. This keeps the drag going after the pointer slides off the dot.
                // The matching release or window leave removes these handlers again.
                window.MouseMove              += this.ELVAVELComponent_MouseMove;
                window.MouseLeftButtonUp          += this.ELVAVELComponent_MouseLeftButtonStatus;
                window.MouseLeave             += this.ParentWindow_MouseLeave;

                // The remembered position starts at the dot's current left edge, so the first move
                // is compared against where the dot actually is.
                this.g_CurrentPosition = this.g_DotImageMargin.Left;
                this.lastPoint    = e.GetPosition(this);
            }
        }
        #endregion

        #region Public function

        /// <summary>
        /// ELVAVEL Resolution change event
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            // Every size below is a design-time pixel value multiplied by the current resolution
            // scale. At a scale of 1.0 the track is 425 wide and the dot is 49 wide, which leaves
            // 376 pixels of travel for the dot.
            this.Height              = 54 * ELVAVELBase.HeightScale;
            this.Width               = DEFAULT_CONTROL_WIDTH * ELVAVELBase.WidthScale;
            this.ELVAVELSliderBarBackground.Width   = 425 * ELVAVELBase.WidthScale;
            this.ELVAVELSliderBarDot.Height = this.ELVAVELSliderBarLine.Height = 20 * ELVAVELBase.HeightScale;
            this.ELVAVELSliderBarDot.Width  = 49 * ELVAVELBase.WidthScale;
            // The travel distance equals the scaled background width. It has to be set before
            // ModifyScrollRang computes the step length from it.
            this.g_TotalMoveDistance        = this.ELVAVELSliderBarBackground.Width;
            this.DisplayValue.FontSize       = 18 * ELVAVELBase.WidthScale;
            // IsMarginUnit only changes the label width. It is read here, so a change takes effect
            // on the next resize.
            if (IsMarginUnit)
            {
                DisplayValue.Width           = 70 * ELVAVELBase.WidthScale;
            }
            else
            {
                DisplayValue.Width           = 58 * ELVAVELBase.WidthScale;
            }
            DisplayValue.Height              = 44 * ELVAVELBase.HeightScale;

            lastPoint.X                      = 0;
            lastPoint.Y                      = 0;

            this.ShowCurrentValue();

            ModifyScrollRang();
        }

        /// <summary>
        /// Property changed event for enabled relevant property, currently not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[0]);
            }
            else
            {
                this.ELVAVELSliderBarDot.Source = (ELVAVELCommonSliderBarClass.ThumbImage[3]);
            }
        }
        #endregion

        #region Private function

        /// <summary>
        /// Update ths slider ans relevant status
        /// </summary>
        private void ModifyScrollRang()
        {
            if (!Double.IsNaN(this.ELVAVELSliderBarBackground.Width))
            {
                // The range is stored temporarily in the step field and replaced by the pixel step
                // below.
                this.g_StepLength = this.g_MaximumValue - this.g_MinimumValue;
                if (this.g_StepLength <= 0)
                {
                    this.g_StepLength = this.g_TotalMoveDistance;
                }
                else
                {
                    // This is the pixel width of one value step. The dot cannot travel past the
                    // end of the track, so its own width is taken off the track length first. With
                    // a track of 425, a dot of 49 and a range of 0..100, each step is 376 / 100 =
                    // 3.76 px. When the range is 0 or negative, the step is set to the whole track
                    // length instead, so the value here is never divided by zero.
                    this.g_StepLength = (this.g_TotalMoveDistance - this.ELVAVELSliderBarDot.Width) / this.g_StepLength;
                }

                // The dot margin is left unchanged when the value lies below the minimum. The
                // checks below only move the dot for the empty range, the minimum, the maximum, or
                // a value above the minimum.
                double       g_newValue = this.g_CurrentValue - this.g_MinimumValue;
                if (this.g_MaximumValue <= this.g_MinimumValue)
                {
                    // When the range is empty or inverted, the control is greyed out and disabled,
                    // so there is nothing to drag.
                    this.g_DotImageMargin.Left = 0;
                    this.IsEnabled           = false;
                    this.Opacity             = 0.5;
                }
                else if (this.g_CurrentValue == this.g_MaximumValue)
                {
                    this.g_DotImageMargin.Left = this.g_TotalMoveDistance - this.ELVAVELSliderBarDot.Width;
                    this.IsEnabled           = true;
                    this.Opacity             = 1;
                }
                else if (this.g_CurrentValue == this.g_MinimumValue)
                {
                    this.g_DotImageMargin.Left = 0;
                    this.IsEnabled           = true;
                    this.Opacity             = 1;
                }
                else if (g_newValue > 0)
                {
                    this.g_DotImageMargin.Left = g_newValue * this.g_StepLength;
                    this.IsEnabled           = true;
                    this.Opacity             = 1;
                }
                this.ELVAVELSliderBarDot.Margin = this.g_DotImageMargin;
                this.AdjustBarMaskRang(this.g_CurrentValue);
            }
        }

        /// <summary>
        /// The zero check comes first, so a value of 0 always shows "Auto". Any value of 100 or
        /// more shows "Max", whatever unit or maximum is set. All other values show the number
        /// followed by DisplayUnit.
        /// </summary>
        private void ShowCurrentValue()
        {
            if (this.g_CurrentValue == 0)
            {
                this.DisplayValue.Content = "Auto";
            }
            else if(this.g_CurrentValue >= 100)
            {
                this.DisplayValue.Content = "Max";
            }
            else
            {
                this.DisplayValue.Content = this.g_CurrentValue + this.DisplayUnit;
            }
        }

        /// <summary>
        /// The function to check if dot image can go with giving condition
        /// Return true if not
        /// Return Flase if cannot
        /// </summary>
        /// <param name="NextPositon">Distance to start point</param>
        /// <returns></returns>
        private bool CanMoveDot(double NextPositon)
        {
            if (this.g_CurrentValue == this.g_MaximumValue && (NextPositon - this.g_CurrentPosition) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Function to calculate the new current value
        /// </summary>
        /// <param name="newPoint"></param>
        private void ComputerNewValue(Point newPoint)
        {
            var x_distance = newPoint.X;

            // When the value is already at the maximum and the pointer moves further right, the
            // method returns here. In that case no value is set and listeners are not called.
            if (!this.CanMoveDot(x_distance))
            {
                return;
            }

            if (x_distance <= 0)
            {
                this.g_CurrentPosition = 0;
                this.CurrentValue    = this.g_MinimumValue;
            }
            else if (this.g_CurrentPosition != x_distance)
            {
                double lastPosition = this.g_TotalMoveDistance - this.ELVAVELSliderBarDot.Width;
                if (x_distance < lastPosition)
                {
                    // This converts a pixel offset into a value by flooring it to whole steps.
                    // With a step of 3.76 and a minimum of 0, a click at x = 100 gives Floor(26.6)
                    // + 0 = 26. Only positions to the left of the last dot slot reach this line,
                    // so the result is normally below the maximum. The check below still clamps
                    // it.
                    double curValue = (Math.Floor(x_distance / this.g_StepLength)) + this.g_MinimumValue;
                    this.g_LastPosition = this.g_CurrentPosition;
                    if (curValue < this.g_MaximumValue)
                    {
                        this.g_CurrentPosition = x_distance;
                        this.CurrentValue    = curValue;
                    }
                    else
                    {
                        this.g_CurrentPosition = lastPosition;
                        this.CurrentValue    = this.g_MaximumValue;
                    }
                }
                else
                {
                    // Any point at or past the last dot slot selects the maximum. The remembered
                    // position becomes the full track length, not the dot slot.
                    this.g_CurrentPosition = this.g_TotalMoveDistance;
                    this.CurrentValue    = this.g_MaximumValue;
                }
                this.lastPoint = newPoint;
            }

            // Listeners are called after every accepted move. This includes moves where neither
            // the position nor the value changed.
            if (this.ELVAVELControlNotifyCallback != null)
            {
                this.ELVAVELControlNotifyCallback(this, this.CurrentValue);
            }
        }
        #endregion

        #region Dependency Property Define

        public static readonly DependencyProperty MaximumValueProperty    = DependencyProperty.Register("MaximumValue", typeof(double), typeof(ELVAVELCommonSliderBar), new PropertyMetadata((double)0, MaximumValueChangedEvent));
        public static readonly DependencyProperty MinimumValueProperty    = DependencyProperty.Register("MinimumValue", typeof(double), typeof(ELVAVELCommonSliderBar), new PropertyMetadata((double)0, MinimumValueChangedEvent));
        public static readonly DependencyProperty CurrentValueProperty    = DependencyProperty.Register("CurrentValue", typeof(double), typeof(ELVAVELCommonSliderBar), new PropertyMetadata((double)0, CurrentValueChangedEvent));

        private static void MinimumValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELCommonSliderBar elvavelComponent = dependencyObject as ELVAVELCommonSliderBar;
            if (elvavelComponent != null)
            {
                // Each property-changed callback sends the new value back through the CLR setter.
                // This keeps the cached fields in step with values set through bindings or styles.
                // The setter's equality check ends the round trip.
                elvavelComponent.MinimumValue = (double)args.NewValue;
            }
        }

        private static void CurrentValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELCommonSliderBar elvavelComponent = dependencyObject as ELVAVELCommonSliderBar;
            if (elvavelComponent != null)
            {
                elvavelComponent.CurrentValue = (double)args.NewValue;
            }
        }

        private static void MaximumValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELCommonSliderBar elvavelComponent = dependencyObject as ELVAVELCommonSliderBar;
            if (elvavelComponent != null)
            {
                elvavelComponent.MaximumValue = (double)args.NewValue;
            }
        }

        public double MinimumValue
        {
            get
            {
                return (double)this.GetValue(MinimumValueProperty);
            }

            set
            {
                var newValue = value;
                if (this.g_MinimumValue != newValue)
                {
                    this.g_MinimumValue = newValue;
                    this.SetValue(MinimumValueProperty, this.g_MinimumValue);
                    // Raising the minimum above the current value pulls the current value up with
                    // it, so the current value is never left below the minimum.
                    if (this.g_CurrentValue < newValue)
                    {
                        this.CurrentValue = newValue;
                    }

                    if (this.IsLoaded)
                    {
                        this.ModifyScrollRang();
                    }
                }
            }
        }


        public double CurrentValue
        {
            get
            {
                return (double)this.GetValue(CurrentValueProperty);
            }

            set
            {
                var newValue = value;
                // The incoming value is clamped into [minimum, maximum], with the minimum checked
                // first. If the minimum is greater than the maximum, the minimum wins.
                if (newValue <= this.g_MinimumValue)
                {
                    newValue = this.MinimumValue;
                }
                else if (newValue >= this.g_MaximumValue)
                {
                    newValue = this.g_MaximumValue;
                }
                // The dependency property is written before the change test. This means a clamped
                // value is always stored, even when the cached value already matches it. The
                // property-changed callback then re-enters this setter with the same value, and
                // the recursion stops at the comparison below.
                this.SetValue(CurrentValueProperty, newValue);
                if (newValue != this.g_CurrentValue)
                {
                    this.g_CurrentValue = newValue;
                    // Before Loaded the label and layout are not updated. ChangeSize, which runs
                    // during Loaded, lays out the dot from the cached values.
                    if (this.IsLoaded)
                    {
                        this.ShowCurrentValue();

                        this.ModifyScrollRang();
                    }
                }
            }
        }


        public double MaximumValue
        {
            get
            {
                return (double)this.GetValue(MaximumValueProperty);
            }

            set
            {
                if (this.g_MaximumValue != value)
                {
                    this.g_MaximumValue = value;
                    this.SetValue(MaximumValueProperty, this.g_MaximumValue);
                    if (this.g_CurrentValue > value)
                    {
                        this.CurrentValue = value;
                    }
                    if (this.IsLoaded)
                    {
                        this.ModifyScrollRang();
                    }
                }
            }
        }
        #endregion
    }
}
