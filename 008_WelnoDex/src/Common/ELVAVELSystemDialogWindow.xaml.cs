/*
 * Hosts one IROGPopupWindowContent user control inside the Level5 grid and sizes the surrounding
 * Level3, Level2 and BottonRect elements from it. SetWindowContent records the content's reported
 * size and adds it, and ComputeWindowSize lays out the layers. After load, each qualifying Level5
 * size change copies the grid's actual size into ContentWidth and ContentHeight and recomputes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELSystemDialogWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELSystemDialogWindow : Window
    {

        public Visibility CloseButtonVisibility { get; set; }

        /// <summary>
        /// Used by ComputeWindowSize; 500 by 300 until replaced.
        /// </summary>
        private double ContentWidth = 500;
        private double ContentHeight = 300;
        public ELVAVELSystemDialogWindow()
        {
            CloseButtonVisibility = Visibility.Hidden;
            InitializeComponent();
           
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            Level5.SizeChanged += Level5_SizeChanged;
            
         
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Level5.SizeChanged -= Level5_SizeChanged;
        }
    
        private void Level5_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid.ActualWidth != ContentWidth || grid.ActualHeight != grid.Height)
            {
                ContentWidth = grid.ActualWidth;
                ContentHeight = grid.ActualHeight;
                ComputeWindowSize();
            }
        }

        private void closewindow_MouseLeftButton(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void PopupWindows_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// The content must also be a UserControl or the cast throws; layout is left to a later
        /// ComputeWindowSize call or Level5 size change.
        /// </summary>
        public void SetWindowContent(IROGPopupWindowContent content)
        {
            ContentWidth = content.getContentWidth();
            ContentHeight = content.getContentHeight();
            if (ELVAVELWindowStatusButton.IsWindowModel)
                WindowBorder.Visibility = Visibility.Visible;
            Level5.Children.Add((UserControl)content);
        }

        /// <summary>
        /// Returns null when Level5 is empty or its first child does not implement the interface,
        /// since the failed cast is swallowed.
        /// </summary>
        public IROGPopupWindowContent GetWindowContent()
        {
            try
            {
                if (Level5.Children.Count > 0)
                {
                    return (IROGPopupWindowContent)Level5.Children[0];
                }
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Level3 and Level2 add a 25-unit strip scaled by HeightScale, so content 300 tall at
        /// scale 1.2 gives them height 330.
        /// </summary>
        public void ComputeWindowSize()
        {
            Level5.Width = ContentWidth;
            Level5.Height = ContentHeight;

            Level3.Width = Level5.Width;
            Level3.Height = Level5.Height + 25 * ELVAVELBase.HeightScale;

            BottonRect.Height = 25 * ELVAVELBase.HeightScale;
            Level2.Height = Level3.Height;
        }

   

     

    
    }
}
