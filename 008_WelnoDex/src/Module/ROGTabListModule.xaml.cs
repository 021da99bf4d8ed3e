/*
 * Shows a row of TextBlock tabs with a decorator image under the selected tab that slides into
 * place. Tabs come from TabModuleItemsSource and are placed tablewidth apart. Selection is tracked
 * both by the tab's Tag string (SelectTextBlock) and by index (LastSelectIndex). A selection,
 * whether from SelectedIndex or a mouse press, recolors the tabs, sets a target EndPoint, jumps
 * halfway, then lets a 30 ms DispatcherTimer halve the rest on each tick; it notifies subscribers
 * with the control's Tag and the new index. Building, sizing and selection wait for Loaded, which
 * also subscribes to ROGBase's scale-change event.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using WelnoDex.Common;
using System.Windows.Threading;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    public partial class ROGTabListModule : UserControl
    {
        private ROGControlEventHandler ROGControlNotifyCallback = null;
        private IEnumerable TabItems = null;
        /// <summary>
        /// This is null until ROGComponent_Loaded creates it.
        /// </summary>
        private DispatcherTimer g_AnimationTimer = null;
        /// <summary>
        /// This is the Width set on the control, captured at Loaded. A value of 0 means no width
        /// was given, and the decorator line then spans the tabs instead.
        /// </summary>
        private double DEFAULT_WIDTH = 0;
        private double DEFAULT_HEIGHT = 0;
        /// <summary>
        /// This is reused for every margin write in the slide. Only Left and Bottom are ever
        /// assigned, so Top and Right stay 0.
        /// </summary>
        private Thickness tmpThickness;
        /// <summary>
        /// This is the step added to the decorator's left margin on each tick; its sign gives the
        /// direction.
        /// </summary>
        private double ShiftMovePixel = 0.0;
        /// <summary>
        /// This is the target left margin of the decorator at the current scale: the selected
        /// position × tablewidth.
        /// </summary>
        private double EndPoint = 0.0f;
        private double DEFAULT_FONT_SIZE = 20.0f;
        private int g_TableWidth = 170;
        /// <summary>
        /// A value of -1 means nothing is selected yet, so ChangeIndex accepts any index after a
        /// reset.
        /// </summary>
        private Int32 LastSelectIndex = -1;
        private SolidColorBrush selectColor = null;
        /// <summary>
        /// This holds the Tag string of the selected tab; empty means none.
        /// </summary>
        private String SelectTextBlock = String.Empty;
        /// <summary>
        /// This is the scaled spacing between tabs (TableWidth × WidthScale).
        /// ROGComponent_ChangeSize sets it, and it is 0 until that first runs.
        /// </summary>
        private double tablewidth = 0;

        public ROGTabListModule()
        {
            this.InitializeComponent();
            // The same red is used for the selected tab and for any hovered tab.
            selectColor = new SolidColorBrush(Color.FromRgb(207, 10, 44));
        }

        public event ROGControlEventHandler ROGControlNotifyEvent
        {
            add
            {
                this.ROGControlNotifyCallback += value;
            }
            remove
            {
                this.ROGControlNotifyCallback -= value;
            }
        }

        /// <summary>
        /// Every item must be a TextBlock, or the foreach cast throws InvalidCastException.
        /// TabItems must be non-null.
        /// </summary>
        public void AddItemsToGrid()
        {
            foreach (TextBlock tb in TabItems)
            {
                tb.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Tb_IsEnabledChanged);
                this.TabStack.Children.Add(tb);
            }
        }

        /// <summary>
        /// Disabling a tab turns it white at half opacity. Enabling it restores only the opacity,
        /// so the tab stays white until a selection or hover recolors it.
        /// </summary>
        private void Tb_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock tb = sender as TextBlock;

            if ((bool)e.NewValue == true)
            {
                tb.Opacity = 1.0;
            }
            else
            {
                tb.Foreground = Brushes.White;
                tb.Opacity = 0.5;
            }
        }
        /// <summary>
        /// Tabs are matched by Tag, not by position, and every tab whose Tag equals TabTag is
        /// updated. Each Tag must hold a boxed int, or the unboxing cast throws.
        /// </summary>
        public void SetItemStatus(int TabTag, bool IsEnableItem)
        {
            for (int i = 0; i < TabStack.Children.Count; i++)
            {
                if ((int)((TextBlock)TabStack.Children[i]).Tag == TabTag)
                {
                    TabStack.Children[i].IsEnabled = IsEnableItem;
                }
            }
        }
        /// <summary>
        /// A non-null new list is routed through TabModuleItemsSource, so bindings rebuild the
        /// tabs; null is ignored.
        /// </summary>
        private static void ItemsSourceChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGTabListModule tabModule = dependencyObject as ROGTabListModule;
            if (tabModule != null && args.NewValue != null)
            {
                tabModule.TabModuleItemsSource = (IEnumerable)args.NewValue;
            }
        }

        public IEnumerable TabModuleItemsSource
        {
            get
            {
                return this.TabItems;
            }
            set
            {
                this.TabItems = value;
                if (this.IsLoaded == true)
                {
                    this.TabStack.Children.Clear();
                    // Resetting LastSelectIndex and SelectTextBlock makes ChangeIndex treat the
                    // current SelectedIndex as new, so the rebuilt tabs are colored and the
                    // decorator is moved.
                    LastSelectIndex = -1;
                    SelectTextBlock = String.Empty;
                    AddItemsToGrid();
                    ROGComponent_ChangeSize();
                    ChangeIndex(SelectedIndex);
                }
            }
        }
        public static readonly DependencyProperty TabModuleItemsSourceProperty =
            DependencyProperty.Register(
            "TabModuleItemsSource",
            typeof(IEnumerable),
            typeof(ROGTabListModule),
            new PropertyMetadata(default(IEnumerable),new PropertyChangedCallback(ItemsSourceChangedEvent))
            );

        public static readonly DependencyProperty SelectedIndexProperty =
        DependencyProperty.Register(
        "SelectedIndex",
        typeof(Int32),
        typeof(ROGTabListModule),
        new PropertyMetadata(0, new PropertyChangedCallback(SelectedIndexChangedEvent))
        );

        private static void SelectedIndexChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGTabListModule tabModule = dependencyObject as ROGTabListModule;
            if (tabModule != null && args.NewValue != null)
            {
                tabModule.SelectedIndex = (int)args.NewValue;
            }
        }

        public int TableWidth
        {
            get
            {
                return this.g_TableWidth;
            }
            set
            {
                g_TableWidth = value;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return (Int32)this.GetValue(SelectedIndexProperty);
            }
            set
            {
                // ChangeIndex runs before SetValue. The property callback then calls this setter
                // again with the same value; ChangeIndex returns early on LastSelectIndex, and
                // SetValue sees no change. Before Loaded the value is only stored, and
                // ROGComponent_Loaded applies it.
                if (this.IsLoaded == true)
                {
                    ChangeIndex(value);
                }
                this.SetValue(SelectedIndexProperty, value);
            }
        }

        private void ROGComponent_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {   
            this.DecoratorImage.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(ROGBase.UsedUIResourcePath + "briveria_rog_tabbar.png"));

            // A NaN Width means no width was set, so DEFAULT_WIDTH stays 0.
            if (!Double.IsNaN(this.Width))
  	            DEFAULT_WIDTH = this.Width;
            DEFAULT_HEIGHT = this.Height;
            // The control's FontSize replaces the 20 default and becomes the base that
            // ROGComponent_ChangeSize scales.
            DEFAULT_FONT_SIZE = this.FontSize;

            ROGComponent_ChangeSize();

            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;

            g_AnimationTimer = new DispatcherTimer();
            g_AnimationTimer.Tick += new EventHandler(AnimationTimer_Tick);
            g_AnimationTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);

            // Tabs are built here only if the stack is empty, so a second Loaded after Unloaded
            // keeps the existing children. An item list set before Loaded is applied here.
            if (TabStack.Children.Count == 0 && TabItems != null)
            {
                AddItemsToGrid();
                ROGComponent_ChangeSize();
                ChangeIndex(SelectedIndex);
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;
        }

        /// <summary>
        /// Each tick halves the step, so the decorator covers half of the remaining distance. Steps
        /// under 1 px are raised to ±1 so the slide cannot stall. Example, moving from 0 to 340:
        /// ChangeIndex jumps to 170, then ticks give 255, 297.5, 318.75, 329.375, 334.6875,
        /// 337.34375, 338.671875 and 339.34; that last value is within 1 of 340, so it snaps there
        /// and the timer stops after 8 ticks.
        /// </summary>
        private void AnimationTimer_Tick(object sender,  EventArgs e)
        {
            if (Math.Abs(ShiftMovePixel) < 1.0f)
            {
                if (ShiftMovePixel < 0)
                {
                    ShiftMovePixel = -1.0f;
                }
                else
                {
                    ShiftMovePixel = 1.0f;
                }
            }
            else
            {
                ShiftMovePixel *= 0.5f;
            }
            tmpThickness.Left = this.DecoratorImage.Margin.Left + ShiftMovePixel;

            // The snap makes the decorator rest exactly on EndPoint when the timer stops.
            if (Math.Abs(tmpThickness.Left - EndPoint) <= 1.0)
            {
                tmpThickness.Left = EndPoint;
                g_AnimationTimer.Stop();
            }
            this.DecoratorImage.Margin = tmpThickness;
        }

        /// <summary>
        /// Selects by position, for SelectedIndex and for item rebuilds. It does nothing when the
        /// index equals LastSelectIndex, when it is past the last tab, or when the tab's Tag string
        /// is already selected. When Tags repeat, NewSelectIndex is the last tab with the matching
        /// Tag, which can differ from _SelectedIndex.
        /// </summary>
        private void ChangeIndex(int _SelectedIndex)
        {            
            if (LastSelectIndex == _SelectedIndex)
            {
                return;
            }
            if (this.TabStack.Children.Count <= _SelectedIndex) 
            {
                return;
            }
            var select = this.TabStack.Children[_SelectedIndex] as TextBlock;
            String NewSelectTextBlock = select.Tag.ToString();

            if (NewSelectTextBlock != SelectTextBlock)
            {
                int NewSelectIndex = 0;

                LastSelectIndex = _SelectedIndex;

                int i = 0;

                foreach (TextBlock tb in this.TabStack.Children)
                {
                    if (tb.Tag.ToString() == NewSelectTextBlock)
                    { 
                        NewSelectIndex = i;
                    }
                    else
                    {
                        tb.Foreground = Brushes.White;
                    }
                    i++;
                }
                SelectTextBlock = NewSelectTextBlock;
                select.Foreground = selectColor;

                // Example: the third tab at tablewidth 170 gives EndPoint 340, and from a margin
                // of 0 the first jump is (340 − 0) × 0.5 = 170.
                EndPoint = NewSelectIndex * tablewidth;

                ShiftMovePixel = (EndPoint - this.DecoratorImage.Margin.Left) * 0.5f;

                tmpThickness.Bottom = 0;
                tmpThickness.Left = this.DecoratorImage.Margin.Left + ShiftMovePixel;

                this.DecoratorImage.Margin = tmpThickness;

                if (this.g_AnimationTimer != null)
                {
                    this.g_AnimationTimer.Start();
                }
                if (ROGControlNotifyCallback != null)
                {
                  // Subscribers receive the control's Tag and the index found by Tag.
                  ROGControlNotifyCallback(this.Tag, NewSelectIndex);
                }
            }
        }

        private void TextBlock_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // The handler acts only when the button state is Pressed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                TextBlock txt = sender as TextBlock;
                String NewSelectTextBlock = txt.Tag.ToString();

                if (NewSelectTextBlock != SelectTextBlock)
                {
                    int NewSelectIndex = 0;

                    int i = 0;

                    foreach (TextBlock tb in this.TabStack.Children)
                    {
                        if (tb.Tag.ToString() == NewSelectTextBlock)
                        {
                            NewSelectIndex = i;
                        }
                        else
                        {
                            tb.Foreground = Brushes.White;
                        }
                        i++;
                    }
                    SelectTextBlock = NewSelectTextBlock;
                    // LastSelectIndex is set before SelectedIndex is assigned below, so the
                    // setter's ChangeIndex call returns early and subscribers are notified only
                    // once, here.
                    LastSelectIndex = NewSelectIndex;
                    txt.Foreground = selectColor;

                    EndPoint = NewSelectIndex * tablewidth;

                    ShiftMovePixel = (EndPoint - this.DecoratorImage.Margin.Left) * 0.5f;

                    tmpThickness.Bottom = 0;
                    tmpThickness.Left = this.DecoratorImage.Margin.Left + ShiftMovePixel;

                    this.DecoratorImage.Margin = tmpThickness;

                    g_AnimationTimer.Start();

                    SelectedIndex = NewSelectIndex;
                    if (ROGControlNotifyCallback != null)
                    {
                        ROGControlNotifyCallback(this.Tag, NewSelectIndex);
                    }
                }
            }
        }
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock txt = sender as TextBlock;
            // Restores the pre-hover color: red if this tab's Tag is the selected one, white
            // otherwise.
            if (txt.Tag.ToString() == SelectTextBlock)
            {
                txt.Foreground = selectColor;
            }
            else
            {
                txt.Foreground = Brushes.White;
            }
        }
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock txt = sender as TextBlock;
            txt.Foreground = selectColor;
        }
        /// <summary>
        /// Rescales the tabs and decorator from the ROGBase scales. tRatio moves the decorator's
        /// margin and EndPoint from the old tablewidth to the new one, so it must be computed
        /// before tablewidth is updated. For example, tablewidth 170 with TableWidth 170 and
        /// WidthScale 1.5 gives a ratio of 1.5 and moves a margin of 340 to 510. On the first call
        /// tablewidth is 0 and the ratio is 1.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.Height = 50 * ROGBase.HeightScale;
            this.DecoratorImage.Width = 205 * ROGBase.WidthScale;
            Thickness tControl = new Thickness();
            // The decorator height and the line's bottom margin both take 5 × HeightScale.
            this.DecoratorImage.Height = tControl.Bottom = 5 * ROGBase.HeightScale;
            DecoratorLine.Margin = tControl;
            tControl.Bottom = 0;
            double tRatio = (tablewidth != 0) ? TableWidth * ROGBase.WidthScale / tablewidth : 1.0;
            tControl.Left = this.DecoratorImage.Margin.Left * tRatio;
            EndPoint *= tRatio;
            this.DecoratorImage.Margin = tControl;

            double Font_Size = DEFAULT_FONT_SIZE * ROGBase.WidthScale;
            tablewidth = TableWidth * ROGBase.WidthScale;
            tControl.Left = tControl.Bottom = tControl.Right = 0;
            // Tab i gets a left margin of i × tablewidth and the scaled font size.
            foreach ( TextBlock _TextBlock in this.TabStack.Children)
            {
                _TextBlock.Margin = tControl;
                tControl.Left = tControl.Left + tablewidth;
                _TextBlock.FontSize = Font_Size;
            }
            // With a fixed width, the control and the line scale with it; otherwise the line spans
            // all tabs, count × tablewidth.
            if (DEFAULT_WIDTH != 0)
            { 
                this.Width = DEFAULT_WIDTH * ROGBase.WidthScale;
                this.DecoratorLine.X2 = Width;
            }
            else
            {
                this.DecoratorLine.X2 = TabStack.Children.Count * tablewidth;
            }
        }

    }
}
