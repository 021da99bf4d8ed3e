/*
 * Builds a custom drop-down from a title area (ComboBoxTitle), a Popup and a list (ComboBoxList),
 * and runs its own open and close logic. Items and the selected value arrive through dependency
 * properties whose callbacks pass each new value into CLR setters. Those values reach the list
 * only after Loaded has run. Mouse handlers toggle the popup and swap the title's background
 * brushes from ELVAVELComboBoxImage. A 100 ms DispatcherTimer closes the popup after the pointer
 * leaves, unless a MouseEnter stops it first. A selection made while IsOpen is true is reported
 * through ELVAVELControlNotifyEvent with the control's Tag and the selected item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELComboBox.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELComboBox : UserControl
    {
        /// <summary>
        /// 回報ROGControl事件操作
        /// </summary>
        private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;
        /// <summary>
        /// Backing store for ComboBoxItemsSource. It holds the list before the visual tree exists,
        /// so Loaded can hand it to ComboBoxList later.
        /// </summary>
        private IEnumerable g_ItemsList;
        /// <summary>
        /// Delayed-close timer, created in Loaded. The handlers that call Start or Stop are
        /// attached only after it exists.
        /// </summary>
        private DispatcherTimer dt;
        /// <summary>
        /// Tracks whether the popup counts as open. It also gates the notify callback, so only
        /// selections made while it is true are reported.
        /// </summary>
        private bool IsOpen;

        /// <summary>
        /// Exposes the private delegate as an event, so the control can null-check and invoke the
        /// delegate directly.
        /// </summary>
        public event ELVAVELControlEventHandler ELVAVELControlNotifyEvent
        {
            add => ELVAVELControlNotifyCallback += value;
            remove => ELVAVELControlNotifyCallback -= value;
        }

        /// <summary>
        /// Registered under the name "ComboBoxItemsSource". The callback copies each non-null new
        /// value into the CLR property of that name, which keeps the list in g_ItemsList rather
        /// than in this property's own storage.
        /// </summary>
        public static readonly DependencyProperty DisplayNumberProperty = DependencyProperty.Register(
           "ComboBoxItemsSource",
           typeof(IEnumerable),
           typeof(ELVAVELComboBox),
           new PropertyMetadata(null, new PropertyChangedCallback(ItemsSourceChangedEvent)));

        private static void ItemsSourceChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELComboBox;

            // A null new value is ignored, so clearing the bound source leaves the previous list
            // in place.
            if (control != null && args.NewValue != null)
            {
                control.ComboBoxItemsSource = (IEnumerable)args.NewValue;
            }
        }
        public IEnumerable ComboBoxItemsSource
        {
            get { return g_ItemsList; }
            // Assigning in code updates only g_ItemsList and the list; the value stored in
            // DisplayNumberProperty does not change.
            set
            {
                g_ItemsList = value;

                // Before Loaded, the list is only stored. ELVAVELComponent_Loaded later hands it
                // to ComboBoxList.
                if (IsLoaded)
                {
                    ComboBoxList.ItemsSource = value;
                    // The item count may have changed, so the list height is recomputed.
                    ComputerComboBoxListHeight();
                }

            }
        }
        /// <summary>
        /// The callback assigns the new value back through SelectValue. That value is already
        /// stored, so SetValue sees no change and the callback does not run again.
        /// </summary>
        public static readonly DependencyProperty SelectItemProperty = DependencyProperty.Register(
           "SelectValue",
           typeof(object),
           typeof(ELVAVELComboBox),
           new PropertyMetadata(null, new PropertyChangedCallback(SelectValueChangedEvent)));

        private static void SelectValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var control = dependencyObject as ELVAVELComboBox;
            if (control != null && args.NewValue != null)
            {
                control.SelectValue = args.NewValue;
            }
        }
        public object SelectValue
        {
            get { return GetValue(SelectItemProperty); }
            set
            {
                SetValue(SelectItemProperty, value);
            }
        }
        /// <summary>
        /// Upper bound on the rows the list grows to; see ComputerComboBoxListHeight.
        /// </summary>
        public int MaximuDisplayItem { get; set; }



        public ELVAVELComboBox()
        {
            // Set before InitializeComponent, so a value given in XAML overrides this default of
            // 5.
            MaximuDisplayItem = 5;
            this.InitializeComponent();

        }
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            // Merges the shared image resource dictionary each time Loaded runs.
            this.Resources.MergedDictionaries.Add(ELVAVELComboBoxImage.resDict);

            if (IsEnabled)
            {
                ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[0];
            }
            else
            {
                ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[3];
            }
            // Each Start schedules one Tick 100 ms later, and Dt_Tick stops the timer again.
            dt = new DispatcherTimer();
            dt.Interval = new TimeSpan(0, 0, 0, 0, 100);
            dt.Tick += new System.EventHandler(Dt_Tick);

            // Hands over any list stored before load. SelectedValue is applied only when a list
            // exists, so the list can match the value against its items.
            ComboBoxList.ItemsSource = g_ItemsList;

            if (g_ItemsList != null)
            {
                ComboBoxList.SelectedValue = SelectValue;
            }

            // Sizing runs before the label update, and it also sizes the list from the item count
            // just assigned.
            ELVAVELComponent_ChangeSize();
            UpdatedDisplay();

            // Handlers are attached here and removed in UserControl_Unloaded, so each
            // Loaded/Unloaded pair leaves one subscription of each.
            ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
            this.MouseEnter += ELVAVELComponent_MouseEnter;
            this.MouseLeave += ELVAVELComponent_MouseLeave;
            ComboBoxPopup.MouseEnter += ComboBoxPopup_MouseEnter;
            ComboBoxPopup.MouseLeave += ComboBoxPopup_MouseLeave;
            ComboBoxTitle.MouseLeftButtonDown += ELVAVELComponent_MouseStatus;
            ComboBoxTitle.MouseLeftButtonUp += ELVAVELComponent_MouseStatus;
            ComboBoxList.SelectionChanged += ComboBoxList_SelectionChanged;
        }
        public void ELVAVELComponent_ChangeSize()
        {
            // Base size is 200 by 50, scaled. For example, WidthScale 1.5 and HeightScale 1.2 give
            // 300 by 60 with font size 28.5.
            this.Width = 200 * ELVAVELBase.WidthScale;
            this.Height = 50 * ELVAVELBase.HeightScale;
            this.FontSize = 19 * ELVAVELBase.WidthScale;
            Thickness LabelMargin = new Thickness();
            LabelMargin.Left = 5 * ELVAVELBase.WidthScale;
            ComboxLable.Margin = LabelMargin;

            ComputerComboBoxListHeight();

        }
        private void ComboBoxList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[0];
            UpdatedDisplay();
            // Schedules the close instead of closing now. Dt_Tick hides the popup after 100 ms
            // unless the pointer re-enters first.
            dt.Start();
            // Reports only when IsOpen is true, meaning the pointer had entered the popup or the
            // title had toggled it open. Selection changes while closed are not reported, and
            // IsOpen is then cleared.
            if (ELVAVELControlNotifyCallback != null && IsOpen == true)
            {
                ELVAVELControlNotifyCallback(this.Tag, ComboBoxList.SelectedItem);
            }
            IsOpen = false;
        }
        /// <summary>
        /// Shows the selected item's ItemName in the label. With no selection it starts the timer,
        /// so Dt_Tick can apply its fallback.
        /// </summary>
        private void UpdatedDisplay()
        {
            if (g_ItemsList != null)
            {
                // Items must be ELVAVELListBoxItem, or this cast throws.
                ELVAVELListBoxItem item = (ELVAVELListBoxItem)ComboBoxList.SelectedItem;
                if (item != null)
                {
                    ComboxLable.Content = item.ItemName.ToString();
                    return;
                }

                // No item is selected, so the tick will set SelectValue to "0" if the label is
                // still empty.
                dt.Start();
            }
        }
        private void Dt_Tick(object sender, System.EventArgs e)
        {
            dt.Stop();
            // A null or empty label means nothing is shown as selected, so SelectValue is set to
            // the string "0".
            if (ComboxLable.Content == null || string.IsNullOrEmpty(ComboxLable.Content.ToString()))
            {
                SelectValue = "0";
            }
            IsOpen = false;
            ComboBoxPopup.IsOpen = IsOpen;
            ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[0];
        }
        /// <summary>
        /// Leaving the popup clears IsOpen and schedules the close; ComboBoxPopup_MouseEnter sets
        /// IsOpen and cancels any pending close.
        /// </summary>
        private void ComboBoxPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            IsOpen = false;
            dt.Start();
        }
        private void ComboBoxPopup_MouseEnter(object sender, MouseEventArgs e)
        {
            IsOpen = true;
            dt.Stop();
        }
        /// <summary>
        /// Handles both press and release on the title. A press toggles IsOpen and the popup; a
        /// release only picks the title brush for the resulting state.
        /// </summary>
        private void ELVAVELComponent_MouseStatus(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                IsOpen = !IsOpen;
                ComboBoxPopup.IsOpen = IsOpen;
                if (IsOpen)
                {
                    ComboBoxTitle.Background = ELVAVELComboBoxImage.UpImage[1];
                }
                else
                {
                    ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[2];
                }
            }
            else
            {
                if (IsOpen)
                {
                    ComboBoxTitle.Background = ELVAVELComboBoxImage.UpImage[0];
                }
                else
                {
                    ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[0];
                }
            }
        }
        /// <summary>
        /// Entering the control cancels a pending close. The brush shown depends on whether the
        /// popup is currently open.
        /// </summary>
        private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ComboBoxPopup.IsOpen == true)
            {
                ComboBoxTitle.Background = ELVAVELComboBoxImage.UpImage[0];
            }
            else
            {
                ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[1];
            }
            dt.Stop();

        }
        /// <summary>
        /// Schedules the close. If the pointer moves into the popup, ComboBoxPopup_MouseEnter stops
        /// the timer before it fires.
        /// </summary>
        private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            dt.Start();
        }
        /// <summary>
        /// Index 3 of ToggleButtonImage is the brush shown while disabled, the same choice Loaded
        /// makes.
        /// </summary>
        protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool check = (bool)e.NewValue;
            if (check) ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[0];
            else ComboBoxTitle.Background = ELVAVELComboBoxImage.ToggleButtonImage[3];
        }
        private void ComputerComboBoxListHeight()
        {
            // With zero or one item, the list height is left unchanged.
            if (ComboBoxList.Items == null || ComboBoxList.Items.Count < 2)
                return;
            // Height here is the control's own row height. With Height 50, 3 items give 150, while
            // 8 items with MaximuDisplayItem 5 give 250.
            if (ComboBoxList.Items.Count < MaximuDisplayItem)
            {
                ComboBoxList.Height = Height * ComboBoxList.Items.Count;
            }
            else
            {
                ComboBoxList.Height = Height * MaximuDisplayItem;

            }
        }
        public bool IsEnableEffect
        {
            // Returns true whenever any effect is set on the label, not only the glow set below.
            get
            {
                if (ComboxLable.Effect != null)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                {
                    // Opaque red glow around the label text. Zero shadow depth centers it, and the
                    // blur radius follows the label's font size.
                    DropShadowEffect ItemEffect = new DropShadowEffect();
                    ItemEffect.Color = Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);
                    ItemEffect.BlurRadius = (ComboxLable.FontSize);
                    ItemEffect.RenderingBias = RenderingBias.Quality;
                    ItemEffect.ShadowDepth = 0.0;
                    ComboxLable.Effect = ItemEffect;

                }
                else
                {
                    ComboxLable.Effect = null;

                }
            }
        }
        /// <summary>
        /// Removes every subscription made in ELVAVELComponent_Loaded, so a later Loaded attaches
        /// one handler of each again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
            this.MouseEnter -= ELVAVELComponent_MouseEnter;
            this.MouseLeave -= ELVAVELComponent_MouseLeave;
            ComboBoxPopup.MouseEnter -= ComboBoxPopup_MouseEnter;
            ComboBoxPopup.MouseLeave -= ComboBoxPopup_MouseLeave;
            ComboBoxTitle.MouseLeftButtonDown -= ELVAVELComponent_MouseStatus;
            ComboBoxTitle.MouseLeftButtonUp -= ELVAVELComponent_MouseStatus;
            ComboBoxList.SelectionChanged -= ComboBoxList_SelectionChanged;

        }

    }
}
