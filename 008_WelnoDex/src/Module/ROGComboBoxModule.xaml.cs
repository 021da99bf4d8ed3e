/*
 * Wraps an inner ELVAVELComboBox (ComboxBoxList) with a title label and forwards the item list,
 * the selected value and notify handlers to it. Values set before the control is Loaded are held
 * in fields and pushed to the inner box in ROGComponent_Loaded; after that, the item list and
 * handlers go straight through. Loaded also sizes the title from ROGBase.WidthScale and subscribes
 * to ROGBase.ROGControlSizeChangeEvent, so later scale changes resize it. Unloaded removes both
 * subscriptions.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using WelnoDex.Common;
using ROGDialogResource.Common;

namespace WelnoDex.Module
{
    public partial class ROGComboBoxModule : UserControl
    {
        /// <summary>
        /// Kept here until Loaded, then passed to the inner ELVAVELComboBox.
        /// </summary>
        private IEnumerable g_ItemsList;
        private String g_Title;
        private ELVAVELControlEventHandler ROGControlNotifyCallback;
        /// <summary>
        /// This is the title font size at scale 1; ROGComponent_ChangeSize multiplies it by
        /// ROGBase.WidthScale.
        /// </summary>
        private static double DEFAULT_FONT_SIZE = 18;

        public ROGComboBoxModule()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This property-changed callback copies a non-null new list into the CLR property below,
        /// so binding or SetValue reaches the inner box the same way a direct assignment does. A
        /// null new value is ignored, so the held list is not cleared.
        /// </summary>
        private static void ItemsSourceChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGComboBoxModule comboBoxModule = dependencyObject as ROGComboBoxModule;
            if (comboBoxModule != null && args.NewValue != null)
            {
                comboBoxModule.ROGComboBoxModuleItemsSource = (IEnumerable)args.NewValue;
            }
        }

        /// <summary>
        /// The value is stored in g_ItemsList. Assigning it here does not change
        /// ROGComboBoxModuleItemsSourceProperty.
        /// </summary>
        public IEnumerable ROGComboBoxModuleItemsSource
        {
            get
            {
                return g_ItemsList;
            }
            set
            {
                g_ItemsList = value;
                if (this.IsLoaded == true)
                {
                    this.ComboxBoxList.ComboBoxItemsSource = value;
                }
            }
        }

        public static readonly DependencyProperty ROGComboBoxModuleItemsSourceProperty =
            DependencyProperty.Register(
            "ROGComboBoxModuleItemsSource",
            typeof(IEnumerable),
            typeof(ROGComboBoxModule),
            new PropertyMetadata(default(IEnumerable), new PropertyChangedCallback(ItemsSourceChangedEvent))
            );

        /// <summary>
        /// The callback writes the new value back through SelectValue. WPF raises no further change
        /// for an equal value, so this does not loop. Only ROGComponent_Loaded copies SelectValue
        /// into the inner box.
        /// </summary>
        private static void SelectValueChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ROGComboBoxModule comboBoxModule = dependencyObject as ROGComboBoxModule;
            if (comboBoxModule != null && args.NewValue != null)
            {
                comboBoxModule.SelectValue = args.NewValue;
            }
        }
        public Object SelectValue
        {
            get
            {
                return this.GetValue(SelectValueProperty);
            }
            set
            {
                this.SetValue(SelectValueProperty, value);
            }
        }
        public static readonly DependencyProperty SelectValueProperty =
            DependencyProperty.Register(
            "SelectValue",
            typeof(Object),
            typeof(ROGComboBoxModule),
            new PropertyMetadata(default(Object), new PropertyChangedCallback(SelectValueChangedEvent))
            );
        /// <summary>
        /// Title is read only in ROGComponent_Loaded, so a Title set after Loaded appears on the
        /// next load.
        /// </summary>
        public String Title
        {
            get
            {
                return g_Title;
            }
            set
            {
                g_Title = value;
            }
        }

        /// <summary>
        /// Before Loaded, handlers are only collected. Loaded attaches the collected delegate to
        /// the inner box and Unloaded detaches it; after Loaded, each handler is attached or
        /// detached on its own.
        /// </summary>
        public event ELVAVELControlEventHandler ROGControlNotifyEvent
        {
            add
            {
                this.ROGControlNotifyCallback += value;
                if (this.IsLoaded == true)
                {
                    this.ComboxBoxList.ELVAVELControlNotifyEvent += value;
                }
            }
            remove
            {
                this.ROGControlNotifyCallback -= value;
                if (this.IsLoaded == true)
                {
                    this.ComboxBoxList.ELVAVELControlNotifyEvent -= value;
                }
            }
        }

        private void ROGComponent_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {   
            this.ComboBoxTitle.Text = g_Title;
            this.ComboxBoxList.ComboBoxItemsSource = this.g_ItemsList;

            // The selection is forwarded only when the inner box has items to select from.
            if (ComboxBoxList.ComboBoxItemsSource != null)
            {
                this.ComboxBoxList.SelectValue = SelectValue;
            }
            ROGComponent_ChangeSize();

            // ROGControlSizeChangeEvent is a static event. Removing the handler in Unloaded stops
            // it from calling into, and holding on to, this control after it leaves the tree.
            ROGBase.ROGControlSizeChangeEvent += this.ROGComponent_ChangeSize;
            // This attaches every handler collected before Loaded in one step; handlers added
            // later go through the event's add accessor.
            this.ComboxBoxList.ELVAVELControlNotifyEvent += this.ROGControlNotifyCallback;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ComboxBoxList.ELVAVELControlNotifyEvent -= this.ROGControlNotifyCallback;
            ROGBase.ROGControlSizeChangeEvent -= this.ROGComponent_ChangeSize;
        }

        /// <summary>
        /// Example at WidthScale 1.5: Width 300, MaxWidth 270, FontSize 27. MaxWidth is below Width
        /// at any scale, so WPF lays out the title at most 180 × scale wide.
        /// </summary>
        public void ROGComponent_ChangeSize()
        {
            this.ComboBoxTitle.Width = 200 * ROGBase.WidthScale;
            this.ComboBoxTitle.MaxWidth = 180 * ROGBase.WidthScale;
            this.ComboBoxTitle.FontSize = DEFAULT_FONT_SIZE * ROGBase.WidthScale;
        }
    }
}
