/*
 * A WPF user control that builds a row of numbered radio-style buttons, numbered 1 to Count,
 * inside a horizontal scroll area. Each dependency-property callback copies its value into a CLR
 * property or field, and the button panel is built by Initialization either at Loaded or, after
 * that, whenever Count changes. SelectedIndex checks one button, and LockedNumber leaves only one
 * button enabled, or all of them when it is -1. Every button reports clicks to a single shared
 * handler, which scrolls so the clicked number stays in view and passes the click on to
 * ELVAVELControlEvent subscribers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Common = WelnoDex.Common;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    /// <summary>
    /// ELVAVELNumSwitchBtnModule.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELNumSwitchBtnModule : UserControl
    {
        /// <summary>
        /// Copies a non-null new Count into the CLR setter, which keeps it in g_Count rather than
        /// in the dependency property.
        /// </summary>
        private static void CountChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELNumSwitchBtnModule tELVAVELNumSwitchBtnModule = dependencyObject as ELVAVELNumSwitchBtnModule;

            if (tELVAVELNumSwitchBtnModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELNumSwitchBtnModule.Count = (int)args.NewValue;
                }
            }
        }

        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(ELVAVELNumSwitchBtnModule), new PropertyMetadata(0, CountChangedEvent));
        public int Count
        {
            get { return g_Count; }
            set
            {

                // Before Loaded only the number is stored; ELVAVELComponent_Loaded builds the
                // buttons when Count is not zero.
                g_Count = value;
                // Each change after loading throws away all the buttons and builds new ones, so
                // their checked and enabled states are set again from SelectedIndex and
                // g_LockedNumber.
                if (this.IsLoaded)
                {
                    Initialization();
                }
            }
        }
        private int g_Count = 0;
        /// <summary>
        /// EachRowCount and GroupName are plain auto-properties that these callbacks fill. Setting
        /// them directly in code does not update the dependency property, and changing them only
        /// takes effect on the next Initialization.
        /// </summary>
        private static void EachRowCountChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELNumSwitchBtnModule tELVAVELNumSwitchBtnModule = dependencyObject as ELVAVELNumSwitchBtnModule;

            if (tELVAVELNumSwitchBtnModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELNumSwitchBtnModule.EachRowCount = (int)args.NewValue;
                }
            }
        }

        public static readonly DependencyProperty EachRowCountProperty = DependencyProperty.Register("EachRowCount", typeof(int), typeof(ELVAVELNumSwitchBtnModule), new PropertyMetadata(0, EachRowCountChangedEvent));
        public int EachRowCount { get; set; }


        private static void GroupnameChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELNumSwitchBtnModule tELVAVELNumSwitchBtnModule = dependencyObject as ELVAVELNumSwitchBtnModule;

            if (tELVAVELNumSwitchBtnModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELNumSwitchBtnModule.GroupName = args.NewValue.ToString();
                }
            }
        }

        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(ELVAVELNumSwitchBtnModule), new PropertyMetadata(string.Empty, GroupnameChangedEvent));
        public string GroupName { get; set; }


        private static void SelectedIndexChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELNumSwitchBtnModule tELVAVELNumSwitchBtnModule = dependencyObject as ELVAVELNumSwitchBtnModule;

            if (tELVAVELNumSwitchBtnModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELNumSwitchBtnModule.SelectedIndex = (int)args.NewValue;
                }
            }
        }

        /// <summary>
        /// The default of 1 means the first button starts checked; 0 or any number above Count
        /// checks none.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ELVAVELNumSwitchBtnModule), new PropertyMetadata(1, SelectedIndexChangedEvent));
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set
            {
                // Before loading only the value is stored, and Initialization reads it when it
                // builds the buttons.
                SetValue(SelectedIndexProperty, value);

                if (this.IsLoaded)
                {
                    // Numbers start at 1, so number n is child n - 1.
                    if (value > 0 && value <= ContentPanel.Children.Count)
                    {
                        (ContentPanel.Children[value - 1] as Common.ROGNumberSwitchButton).IsChecked = true;
                    }
                }
            }
        }

        private static void LockedNumberChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELNumSwitchBtnModule tELVAVELNumSwitchBtnModule = dependencyObject as ELVAVELNumSwitchBtnModule;

            if (tELVAVELNumSwitchBtnModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELNumSwitchBtnModule.LockedNumber = (int)args.NewValue;
                }
            }
        }
        public static readonly DependencyProperty LockedNumberProperty = DependencyProperty.Register("LockedNumber", typeof(int), typeof(ELVAVELNumSwitchBtnModule), new PropertyMetadata(-1, LockedNumberChangedEvent));
        public int LockedNumber
        {
            get
            {
                return g_LockedNumber;
            }
            set
            {
                // LockStatus runs before the new value is stored because it compares against the
                // old one. For example, moving from 3 to 5 leaves only button 5 enabled, and
                // moving to -1 enables every button. Before loading only the field changes, and
                // Initialization applies it.
                if (this.IsLoaded)
                {
                    LockStatus(value);
                }
                g_LockedNumber = value;
            }
        }

        /// <summary>
        /// Does nothing when lockIndex equals the number already stored, so calling it directly
        /// with the current lock is a no-op.
        /// </summary>
        public void LockStatus(int lockIndex)
        {
            if (lockIndex != g_LockedNumber)
            {
                if (lockIndex == -1)
                {
                    foreach (var tItem in ContentPanel.Children)
                    {
                        (tItem as Common.ROGNumberSwitchButton).IsEnabled = true;
                    }
                    return;
                }
                foreach (Common.ROGNumberSwitchButton tItem in ContentPanel.Children)
                {
                    tItem.IsEnabled = (tItem.DisplayNumber == lockIndex);
                }
            }
        }
        private int g_LockedNumber = -1;

        /// <summary>
        /// ROG控件通知回調事件
        /// </summary>
        public event Common.ELVAVELControlEventHandler ELVAVELControlEvent
        {
            // Once loaded, the shared button handler is put on every button at most once, and it
            // is taken off only when the last subscriber leaves.
            add {
                ELVAVELControlNotifyCallback += value;
                if (this.IsLoaded)
                {
                    AddEventToSwitch();
                }
            }
            remove
            {
                ELVAVELControlNotifyCallback -= value;
                if (this.IsLoaded && ELVAVELControlNotifyCallback == null)
                {
                    RemoveEventToSwitch();
                }
            }
        }
        private Common.ELVAVELControlEventHandler ELVAVELControlNotifyCallback = null;
        /// <summary>
        /// One handler object, created in the constructor, that every button is subscribed to; it
        /// must exist before Initialization adds the buttons.
        /// </summary>
        private ROGControlEventHandler ELVAVELControlNotifyCallbackFormSwitchButton = null;
        /// <summary>
        /// Pixel width of the button panel at scale 1; Initialization resets it to 52 for each
        /// button in a row.
        /// </summary>
        private double DEFAULT_WIDTH_SIZE = 52;
        /// <summary>
        /// Class constructor
        /// </summary>
        public ELVAVELNumSwitchBtnModule()
        {
            InitializeComponent();
            ELVAVELControlNotifyCallbackFormSwitchButton = new ROGControlEventHandler(ELVAVELControlNotifyEventFormSwitchButton);
        }

        private void AddEventToSwitch()
        {
            foreach (Common.ROGNumberSwitchButton tItem in ContentPanel.Children)
            {
                // Removing before adding means a second subscriber, or a repeated call, never
                // attaches the handler to a button twice.
                tItem.ROGControlNotifyEvent -= ELVAVELControlNotifyCallbackFormSwitchButton;
                tItem.ROGControlNotifyEvent += ELVAVELControlNotifyCallbackFormSwitchButton;
            }
        }
        private void RemoveEventToSwitch()
        {
            foreach (Common.ROGNumberSwitchButton tItem in ContentPanel.Children)
            {
                tItem.ROGControlNotifyEvent -= ELVAVELControlNotifyCallbackFormSwitchButton;
            }
        }

        /// <summary>
        /// Buttons are built here only when a Count was already given. Unloaded removes just the
        /// size subscription, so loading again rebuilds the buttons and subscribes again.
        /// </summary>
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {
            if (Count != 0)
            {
                Initialization();
            }

            ELVAVELComponent_ChangeSize();
            Common.ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// Scrolls so the clicked number stays visible. Numbers 1 to 3 scroll to 0, and a higher
        /// number n scrolls (n − 3) × 54 pixels; for example, 7 gives 4 × 54 = 216. A value that
        /// cannot be turned into an int, or an exception thrown by a subscriber, is caught and
        /// ignored, and in the first case nothing scrolls and no subscriber is told.
        /// </summary>
        public void ELVAVELControlNotifyEventFormSwitchButton(object sender, object value)
        {
            try
            {
                int index = Convert.ToInt32(value);
                if (index > 3)
                {
                    index -= 3;
                }
                else
                {
                    index = 0;
                }

                SliderPanel.ScrollToHorizontalOffset(54 * index);

                if (ELVAVELControlNotifyCallback != null)
                {
                    ELVAVELControlNotifyCallback(sender, value);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Initialization()
        {
            // Every button gets the shared handler here even when nobody has subscribed;
            // RemoveEventToSwitch only takes it off when the last subscriber leaves after loading.
            ContentPanel.Children.Clear();
            Common.ROGNumberSwitchButton tELVAVELNumberSwitchButton = null;
            for (int i = 1; i <= Count; i++)
            {
                tELVAVELNumberSwitchButton = new Common.ROGNumberSwitchButton();
                tELVAVELNumberSwitchButton.DisplayNumber = i;
                tELVAVELNumberSwitchButton.ROGControlNotifyEvent += ELVAVELControlNotifyCallbackFormSwitchButton;
                tELVAVELNumberSwitchButton.GroupName = this.GroupName;
                tELVAVELNumberSwitchButton.IsChecked = (i == SelectedIndex);
                // As in LockStatus, a locked number leaves only its own button enabled.
                tELVAVELNumberSwitchButton.IsEnabled = (g_LockedNumber == -1 || i == g_LockedNumber);
                ContentPanel.Children.Add(tELVAVELNumberSwitchButton);
            }
            // A zero EachRowCount is replaced by Count and kept, so a later Count change still
            // uses that earlier figure.
            if (this.EachRowCount == 0)
                EachRowCount = this.Count;
            DEFAULT_WIDTH_SIZE = 52 * EachRowCount;

            // More than five buttons per row shows a window of 5.2 × 54 = 280.8 pixels and scrolls
            // inside it. For example, Count 8 gives a panel 416 wide seen through that window,
            // while Count 3 makes both 156.
            if (this.EachRowCount > 5)
            {
                SliderPanleWidth = (5.2 * 54);

                SliderPanel.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                SliderPanleWidth = 52 * this.EachRowCount;
            }

            ELVAVELComponent_ChangeSize();

        }

        /// <summary>
        /// Visible width of the scroll area at scale 1. It stays 0 until Initialization runs, so
        /// until then the scroll area is sized to nothing.
        /// </summary>
        private double SliderPanleWidth = 0;

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Common.ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
        }

        /// <summary>
        /// 變更ROG控件大小方法
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            ContentPanel.Width = DEFAULT_WIDTH_SIZE * Common.ELVAVELBase.WidthScale;
            SliderPanel.Width = SliderPanleWidth * Common.ELVAVELBase.WidthScale;
        }
    }
}
