/*
 * Draws an on/off switch image next to a title and flips IsChecked on each left-button press,
 * reporting the new value to subscribers together with the control's Tag. The image comes from
 * ELVAVELToggleSwitchImage and is chosen by checked state and by normal, hover or disabled look.
 * The title and mouse handlers are applied in ROGComponent_Loaded. UserControl_Unloaded removes
 * the mouse and scale-change subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelnoDex.Common;
using System.Windows.Input;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    public partial class ROGToggleSwitchModule : UserControl
    {
        private String g_Title = null;
        private String g_GroupName = null;
        private ROGControlEventHandler ROGControlNotifyCallback;

        public ROGToggleSwitchModule()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This callback routes binding and SetValue changes through the IsChecked setter, so the
        /// image is redrawn once the control is loaded. The re-entrant SetValue with an equal value
        /// raises no further change.
        /// </summary>
        private static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGToggleSwitchModule ToggleModule = dependencyObject as ROGToggleSwitchModule;
            if (ToggleModule != null && args.NewValue != null)
            {
                ToggleModule.IsChecked = (bool)args.NewValue;
            }
        }
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(
            "IsChecked",
            typeof(bool),
            typeof(ROGToggleSwitchModule),
            new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChangedEvent))
            );

        public bool IsChecked
        {
            get
            {
                return (bool)this.GetValue(IsCheckedProperty);
            }
            set
            {
                this.SetValue(IsCheckedProperty, value);
                // Before Loaded only the value is stored; ROGComponent_Loaded draws it.
                if (this.IsLoaded == true)
                {
                    NormalStatus();
                }
            }
        }
        /// <summary>
        /// Title is copied to the label only in ROGComponent_Loaded.
        /// </summary>
        public String Title
        {
            get
            {
                return g_Title;
            }
            set
            {
                this.g_Title = value;
            }
        }
        public String GroupName
        {
            get
            {
                return g_GroupName;
            }
            set
            {
                this.g_GroupName = value;
            }
        }

        /// <summary>
        /// Handlers are kept in ROGControlNotifyCallback and invoked directly when the switch is
        /// clicked.
        /// </summary>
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
        /// Mouse handlers are attached here and removed in Unloaded, so each load/unload pair adds
        /// and removes one set.
        /// </summary>
        private void ROGComponent_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            NormalStatus();
            this.ToggleSwitchTitle.Text = g_Title;
            this.ROGComponent_ChangeSize();
            ROGBase.ROGControlSizeChangeEvent += this.ROGComponent_ChangeSize;
            this.MouseLeftButtonDown += this.ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp += this.ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter += this.ROGComponent_MouseEnter;
            this.MouseLeave += this.ROGComponent_MouseLeave;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonDown -= this.ROGComponent_MouseLeftButtonStatus;
            this.MouseLeftButtonUp -= this.ROGComponent_MouseLeftButtonStatus;
            this.MouseEnter -= this.ROGComponent_MouseEnter;
            this.MouseLeave -= this.ROGComponent_MouseLeave;
            ROGBase.ROGControlSizeChangeEvent -= this.ROGComponent_ChangeSize;
        }

        /// <summary>
        /// Example at WidthScale 1.5 and HeightScale 1.2: the title is 270 wide with font size 27,
        /// and the switch image is 210 × 60.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.ToggleSwitchTitle.Width = 180 * ROGBase.WidthScale;
            this.ToggleSwitchTitle.FontSize = 18 * ROGBase.WidthScale;
            ToggleSwitchStatus.Width = 140 * ROGBase.WidthScale;
            ToggleSwitchStatus.Height = 50 * ROGBase.HeightScale;
        }

        /// <summary>
        /// ToggleSwitchStatues values are cast to array indices. ELVAVELToggleSwitchImage.ONImage and
        /// OFFImage must have an entry at each index used.
        /// </summary>
        public void NormalStatus()
        {
            if (IsChecked)
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.ONImage[(int)ToggleSwitchStatues.NormalStatus];
            }
            else
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.OFFImage[(int)ToggleSwitchStatues.NormalStatus];
            }
        }
        public void DisableStatus()
        {
            if (IsChecked)
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.ONImage[(int)ToggleSwitchStatues.DisableStatus];
            }
            else
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.OFFImage[(int)ToggleSwitchStatues.DisableStatus];
            }
        }
        /// <summary>
        /// Shows hover art for the current checked state; ROGComponent_MouseLeave returns to the
        /// normal art.
        /// </summary>
        public void HoverStatus()
        {
            if (IsChecked)
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.ONImage[(int)ToggleSwitchStatues.HoverStatus];
            }
            else
            {
                ToggleSwitchStatus.Source = ELVAVELToggleSwitchImage.OFFImage[(int)ToggleSwitchStatues.HoverStatus];
            }
        }
        private void ROGComponent_MouseLeave(object sender, MouseEventArgs e)
        {
            NormalStatus();
        }
        private void ROGComponent_MouseEnter(object sender, MouseEventArgs e)
        {
            HoverStatus();
        }
        private void ROGComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            // Both button down and button up reach this handler, but only the press toggles, so
            // one click flips the value once.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.IsChecked = !this.IsChecked;
                // Shows the normal image for the new state even though the pointer is still over
                // the control.
                NormalStatus();
                if (ROGControlNotifyCallback != null)
                {
                    // Subscribers receive the Tag and the new IsChecked value.
                    ROGControlNotifyCallback(this.Tag, IsChecked);
                }
            }
        }
        /// <summary>
        /// Switches between normal and disabled art when IsEnabled changes.
        /// </summary>
        protected void ROGComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                NormalStatus();
            }
            else
            {
                DisableStatus();
            }
        }

    }
}
