/*
 * A WPF user control that shows FreeUpFileItem rows in a ListView and lets the user tick them one
 * at a time or all at once through a header checkbox. Rows are sorted by ProcessType first and
 * then by CPU or memory usage; clicking one of two arrow images chooses which. Items come in
 * through a dependency property that hands them to the ListView and re-sorts it, and IsCPUFirst
 * picks the second sort key. Every size is a fixed base figure times the shared ELVAVELBase
 * scales, recomputed on that class's size-change event between Loaded and Unloaded, and tick
 * changes go to ListItemClickEvent subscribers.
 */
using WelnoDex.Structure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common = WelnoDex.Common;
namespace WelnoDex.Module
{
    /// <summary>
    /// Source is the control's Tag when a single row is toggled, or "SelectedAll" when the header
    /// checkbox sets every row; IsChecked is the row's new state, and null in the SelectedAll case.
    /// </summary>
    public delegate void ListItemClickHandler(string Source, object IsChecked);

    /// <summary>
    /// ELVAVELFreeUpFileListModule.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELFreeUpFileListModule : UserControl
    {
        /// <summary>
        /// ROG控件通知回調事件
        /// </summary>
        public event ListItemClickHandler ListItemClickEvent
        {
            add { ListItemClicCallback += value; }
            remove { ListItemClicCallback -= value; }
        }
        /// <summary>
        /// Backing delegate for ListItemClickEvent; it is null while nobody is subscribed, and both
        /// raise sites test for that before invoking.
        /// </summary>
        private ListItemClickHandler ListItemClicCallback = null;
        /// <summary>
        /// Change callback for the items dependency property: a non-null new value is passed to the
        /// CLR setter, which puts it on the ListView and re-sorts; a null new value is ignored and
        /// the ListView keeps its previous source.
        /// </summary>
        private static void ItemsSourceChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELFreeUpFileListModule tELVAVELFreeUpCPUListModule = dependencyObject as ELVAVELFreeUpFileListModule;

            if (tELVAVELFreeUpCPUListModule != null)
            {
                if (args.NewValue != null)
                {
                    tELVAVELFreeUpCPUListModule.ELVAVELFreeUpFileListModuleItemsSource = args.NewValue as IEnumerable;
                }
            }
        }
        /// <summary>
        /// The CLR wrapper below neither reads nor writes this property's stored value, so the
        /// ListView's own ItemsSource is the single place the items live.
        /// </summary>
        public static readonly DependencyProperty ELVAVELFreeUpFileListModuleItemSourceProperty = DependencyProperty.Register("ELVAVELFreeUpFileListModuleItemsSource", typeof(IEnumerable), typeof(ELVAVELFreeUpFileListModule), new PropertyMetadata(null, ItemsSourceChangedEvent));
        public IEnumerable ELVAVELFreeUpFileListModuleItemsSource
        {
            // Before InitializeComponent has run, RunningProcessList does not exist yet, so the
            // getter returns null and the setter discards the value.
            get { if (IsInitialized) return RunningProcessList.ItemsSource; else return null; }
            set
            {
                if (IsInitialized)
                {
                    RunningProcessList.ItemsSource = value;
                    // Re-applies the current sort to the new collection; it does nothing until the
                    // control is loaded.
                    SettingSortItem();
                }
            }
        }
        private static void IsCPUFirstChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            ELVAVELFreeUpFileListModule tELVAVELFreeUpCPUListModule = dependencyObject as ELVAVELFreeUpFileListModule;
            if (tELVAVELFreeUpCPUListModule != null)
            {
                if (args.NewValue != null)
                {
                    // Routes the new value through the CLR setter so a change made by binding or
                    // styling also re-sorts. SetValue there stores the same value again, which
                    // does not raise this callback a second time.
                    tELVAVELFreeUpCPUListModule.IsCPUFirst = (bool)args.NewValue;
                }
            }
        }
        public static readonly DependencyProperty IsCPUFirstProperty = DependencyProperty.Register("IsCPUFirst", typeof(bool), typeof(ELVAVELFreeUpFileListModule), new PropertyMetadata(false, IsCPUFirstChangedEvent));
        public bool IsCPUFirst
        {
            get { return (bool)GetValue(IsCPUFirstProperty); }
            set
            {
                SetValue(IsCPUFirstProperty, value);
                // Setting IsCPUFirst in code, as the arrow click does, takes this path: store the
                // value, then sort by CPUUsage or MemoryUsage.
                SettingSortItem();
            }
        }

        /// <summary>
        /// Reference size at a scale of 1; ELVAVELComponent_ChangeSize multiplies these by the
        /// shared width and height scales.
        /// </summary>
        private double DEFAULT_WIDTH_SIZE = 1230, DEFAULT_HEIGHT_SIZE = 570;
        /// <summary>
        /// Class constructor
        /// </summary>
        public ELVAVELFreeUpFileListModule()
        {
            // The shared resource dictionary is merged before InitializeComponent so that
            // resources the XAML looks up while it is parsed can already be found.
            Resources.MergedDictionaries.Add(Common.ELVAVELBase.LoadResource());
            InitializeComponent();
        }
        private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
        {

            // Both arrows start in their resting image, index 0; the mouse handlers below swap
            // between indexes 0, 1 and 2.
            CPUArrow.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[0];
            MemoryArrow.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[0];

            Window tWindow = System.Windows.Window.GetWindow(this);

            // Header texts come from the hosting window's resources; a key that is not found
            // leaves the XAML text in place.
            object tValue = tWindow.TryFindResource("Memory");
            if (tValue != null)
                MemoryHeader.Content = tValue.ToString();

            tValue = tWindow.TryFindResource("CPU");
            if (tValue != null)
                CPUHeader.Content = tValue.ToString();

            tValue = tWindow.TryFindResource("Name");
            if (tValue != null)
                AppTitle.Content = tValue.ToString();

            // Sizes are applied once now and again on every later scale change; Unloaded undoes
            // this subscription and every arrow handler added here.
            ELVAVELComponent_ChangeSize();
            Common.ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
            CPUArrow.MouseEnter += ArrowEvent_MouseEnter;
            CPUArrow.MouseLeave += Arrow_MouseLeave;
            CPUArrow.MouseLeftButtonDown += Arrow_MouseLeftButtonStatus;
            CPUArrow.MouseLeftButtonUp += Arrow_MouseLeftButtonStatus;

            MemoryArrow.MouseEnter += ArrowEvent_MouseEnter;
            MemoryArrow.MouseLeave += Arrow_MouseLeave;
            MemoryArrow.MouseLeftButtonDown += Arrow_MouseLeftButtonStatus;
            MemoryArrow.MouseLeftButtonUp += Arrow_MouseLeftButtonStatus;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Common.ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
            CPUArrow.MouseEnter -= ArrowEvent_MouseEnter;
            CPUArrow.MouseLeave -= Arrow_MouseLeave;
            CPUArrow.MouseLeftButtonDown -= Arrow_MouseLeftButtonStatus;
            CPUArrow.MouseLeftButtonUp -= Arrow_MouseLeftButtonStatus;

            MemoryArrow.MouseEnter -= ArrowEvent_MouseEnter;
            MemoryArrow.MouseLeave -= Arrow_MouseLeave;
            MemoryArrow.MouseLeftButtonDown -= Arrow_MouseLeftButtonStatus;
            MemoryArrow.MouseLeftButtonUp -= Arrow_MouseLeftButtonStatus;
        }
        /// <summary>
        /// Receives both button-down and button-up. A press shows image 2; a release shows image 0
        /// again and picks the sort key by the arrow's name, so releasing on CPUArrow sorts by CPU
        /// and releasing on any other arrow sorts by memory.
        /// </summary>
        private void Arrow_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            Image tSource = sender as Image;
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                tSource.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[2];
            }
            else
            {
                tSource.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[0];
                if (tSource.Name == "CPUArrow")
                    IsCPUFirst = true;
                else
                    IsCPUFirst = false;
            }
        }
        /// <summary>
        /// Entering and leaving an arrow both show image 1; only a release brings back image 0.
        /// </summary>
        private void Arrow_MouseLeave(object sender, MouseEventArgs e)
        {
            Image tSource = sender as Image;
            tSource.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[1];
        }
        private void ArrowEvent_MouseEnter(object sender, MouseEventArgs e)
        {
            Image tSource = sender as Image;
            tSource.Source = ELVAVELFreeUpFileListModuleImage.ArrowImage[1];
        }

        /// <summary>
        /// 變更ROG控件大小方法
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {

            // Every size is a base figure times a shared scale. With HeightScale 1.5, for example,
            // the control is 570 × 1.5 = 855 high and the header row is 50 × 1.5 = 75.
            CPUArrow.Width = (40 * Common.ELVAVELBase.WidthScale);
            CPUArrow.Height = (40 * Common.ELVAVELBase.HeightScale);

            this.Width = DEFAULT_WIDTH_SIZE * Common.ELVAVELBase.WidthScale;
            this.Height = DEFAULT_HEIGHT_SIZE * Common.ELVAVELBase.HeightScale;
            HeaderRow.Height = (50) * Common.ELVAVELBase.HeightScale;
            TitleIconPanel.Width = (70) * Common.ELVAVELBase.WidthScale;

            ProcessIconPanel.Width = (50) * Common.ELVAVELBase.WidthScale;
            ProcessIcon.Width = (16) * Common.ELVAVELBase.WidthScale;
            ProcessIcon.Height = (16) * Common.ELVAVELBase.HeightScale;

            AppTitle.Width = (740) * Common.ELVAVELBase.WidthScale;
            AppTitle.FontSize = (24) * Common.ELVAVELBase.WidthScale;

            // The list fills what is left below the header. With HeightScale 1.5 that is (570 −
            // 10) × 1.5 − 75 = 840 − 75 = 765.
            RunningProcessList.Height = ((double)(DEFAULT_HEIGHT_SIZE - 10)) * Common.ELVAVELBase.HeightScale - HeaderRow.Height;
            // Keeps the row name column as wide as the header title so the two line up.
            ListItemName.Width = AppTitle.Width;
            g_tmpThrickness.Right = (130) * Common.ELVAVELBase.WidthScale;
            CPUUsagePanel.Width = (120) * Common.ELVAVELBase.WidthScale;
            MemoryUsagePanel.Width = (240) * Common.ELVAVELBase.WidthScale;
            MemoryHeader.Height = CPUHeader.Height = HeaderRow.Height;

            // Thickness is a struct, so each Margin assignment copies the field's current values.
            // Later edits do not touch margins already set, and any side that is not reassigned
            // carries over from earlier steps and from earlier calls.
            g_tmpThrickness.Right = 0;
            g_tmpThrickness.Left = (10) * Common.ELVAVELBase.WidthScale;
            CPUArrow.Margin = g_tmpThrickness;

            g_tmpThrickness.Left = (5) * Common.ELVAVELBase.WidthScale;
            AppTitle.Margin = g_tmpThrickness;

            g_tmpThrickness.Top = (10) * Common.ELVAVELBase.HeightScale;
            g_tmpThrickness.Left = 0;
            RunningProcessList.Margin = g_tmpThrickness;

            RunningProcessList.FontSize = (18) * Common.ELVAVELBase.WidthScale;


        }

        /// <summary>
        /// Scratch Thickness reused by ELVAVELComponent_ChangeSize to build each margin in turn.
        /// </summary>
        private Thickness g_tmpThrickness;
        /// <summary>
        /// Images shared by every instance of the control. The static constructor loads them once,
        /// the first time the class is touched, which is the first Loaded.
        /// </summary>
        private static class ELVAVELFreeUpFileListModuleImage
        {
            public static ImageSource[] ArrowImage;
            public static BitmapImage TitleApp;
            static ELVAVELFreeUpFileListModuleImage()
            {
                LoadUILibrary();
            }
            private static void LoadUILibrary()
            {//briveria_elvavel_ic_sort_descending.png
                // The three slots are the resting, hover and pressed arrow images, each a file
                // path joined onto UsedUIResourcePath.
                ArrowImage = new ImageSource[]{
                    new BitmapImage(new Uri(Common.ELVAVELBase.UsedUIResourcePath +"briveria_elvavel_ic_sort_descending.png")),
                    new BitmapImage(new Uri(Common.ELVAVELBase.UsedUIResourcePath +"briveria_elvavel_ic_sort_descending.png")),
                    new BitmapImage(new Uri(Common.ELVAVELBase.UsedUIResourcePath +"briveria_elvavel_ic_sort_descending.png"))
                };

                //briveria_elvavel_checkbox_check_default.png
                TitleApp = new BitmapImage(new Uri(Common.ELVAVELBase.UsedUIResourcePath +"briveria_elvavel_checkbox_check_default.png"));

            }
        }
        /// <summary>
        /// Sorts the default view of the list's source rather than the source itself, so the
        /// underlying collection keeps its order. A null source is skipped.
        /// </summary>
        private void SortItems(ListView lv, String sortBy, System.ComponentModel.ListSortDirection direction)
        {
            if (lv.ItemsSource == null) return;

            //start multi column sorting if used
            ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(lv.ItemsSource);

            // Clearing first stops repeated calls from piling up sort keys. ProcessType is always
            // the primary key, so rows stay grouped by type and the chosen usage column orders
            // them within each group.
            dataView.SortDescriptions.Clear();
            SortDescription sd1 = new SortDescription("ProcessType",System.ComponentModel.ListSortDirection.Ascending);
            SortDescription sd2 = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd1);
            dataView.SortDescriptions.Add(sd2);
            dataView.Refresh();
        }
        /// <summary>
        /// Nothing is sorted before the control has loaded. The order is first applied by a later
        /// ItemsSource or IsCPUFirst assignment, since Loaded does not call this method.
        /// </summary>
        private void SettingSortItem()
        {
            if (this.IsLoaded)
            {
                if (IsCPUFirst)
                    SortItems(RunningProcessList, "CPUUsage", System.ComponentModel.ListSortDirection.Descending);
                else
                    SortItems(RunningProcessList, "MemoryUsage", System.ComponentModel.ListSortDirection.Descending);
            }
        }


        /// <summary>
        /// Clicking anywhere on a row toggles its tick. Subscribers receive the Tag (null if the
        /// Tag is not a string) and the new state, and the header checkbox is then brought in line.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
        {
            ListViewItem s_obj = sender as ListViewItem;
            FreeUpFileItem t_item = s_obj.Content as FreeUpFileItem;

            if (t_item != null)
            {
                t_item.IsChecked = !t_item.IsChecked;

                if (ListItemClicCallback != null)
                {
                    ListItemClicCallback((this.Tag as string), t_item.IsChecked);
                }
                // The header box is ticked only when every row is ticked; for example, with 2 of 3
                // rows ticked it is cleared.
                TitleSelected.IsChecked = (SelectedAllCount == RunningProcessList.Items.Count);
            }
        }

        /// <summary>
        /// The header checkbox sets every row to its new state, then sends one "SelectedAll" notice
        /// with a null value instead of one notice per row.
        /// </summary>
        private void TitleSelected_ELVAVELControlNotifyEvent(object sender, object value)
        {
            bool tIsChecked = (bool)value;
            if (RunningProcessList.ItemsSource != null)
            {
                foreach (var tItem in RunningProcessList.ItemsSource)
                {
                    (tItem as FreeUpFileItem).IsChecked = tIsChecked;
                }

                if (ListItemClicCallback != null)
                {
                    ListItemClicCallback("SelectedAll", null);
                }
            }
        }

        /// <summary>
        /// Counted afresh on each read by walking the whole source. It is 0 before
        /// InitializeComponent, when RunningProcessList is still null.
        /// </summary>
        public int SelectedAllCount
        {
            get
            {
                int tresult = 0;
                if (RunningProcessList != null)
                {
                    foreach (var titem in RunningProcessList.ItemsSource)
                    {
                        if ((titem as FreeUpFileItem).IsChecked)
                        {
                            tresult++;
                        }
                    }
                }
                return tresult;
            }

        }

        /// <summary>
        /// Re-evaluates the default view, so the current sort is applied again after item values
        /// such as CPU or memory usage have changed.
        /// </summary>
        public void Refresh()
        {
            if (RunningProcessList.ItemsSource != null)
                System.Windows.Data.CollectionViewSource.GetDefaultView(RunningProcessList.ItemsSource).Refresh();
        }
    }
}
