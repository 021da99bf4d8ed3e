/*
 * Shows a percentage as a round chart: a shared background image, a segment image picked in 5%
 * steps, and the number as text. The value may be set before the control loads, in which case it
 * is stored and drawn in the Loaded handler. After loading, each new value redraws at once. Size
 * and the text margin follow the ROGBase scale factors on Loaded and on the shared
 * ROGBase.ROGControlSizeChangeEvent, which the control leaves on Unloaded.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System;
using ROGDialogResource.Common;

namespace WelnoDex.Common
{
    /// <summary>
    /// ROGPieChart.xaml 的互動邏輯
    /// </summary>
    public partial class ROGPieChart : UserControl
    {


        /// <summary>
        /// Loads the background brush once on first use and shares it across every chart.
        /// </summary>
        private static class ROGPieChartImage
        {
            public static ImageBrush BackgroundImage;

            static ROGPieChartImage()
            {
                LoadUILibrary();
            }

            private static void LoadUILibrary()
            {
                BackgroundImage = new ImageBrush(new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + "briveria_rog_round_graph_bg.png")));


            }
        }


        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("CurrentPrecentage", typeof(int), typeof(ROGPieChart),
            new PropertyMetadata(0, DisplayTextChangedEvent));


        /// <summary>
        /// Copies the dependency property's value into CurrentPrecentage, so bound values go
        /// through the same draw path.
        /// </summary>
        static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var AssignObject = dependencyObject as ROGPieChart;


            if (AssignObject != null)
            {
                if (args.NewValue != null)
                {

                    AssignObject.CurrentPrecentage = (int)args.NewValue;


                }
            }
        }


        private int g_CurrentPrecentage;
        /// <summary>
        /// A value set before load is stored and drawn when the control loads.
        /// </summary>
        public int CurrentPrecentage
        {
            get
            {
                return g_CurrentPrecentage;
            }
            set
            {
                g_CurrentPrecentage = value;

                //驗證要不要Initial
                if (this.IsLoaded)
                    ChangePieChart(value);
            }
        }





        public ROGPieChart()
        {
            InitializeComponent();
        }

        // 當此元件被呼叫時觸發

        private void ROGComponent_Loaded(object sender, RoutedEventArgs e)
        {

            // Drawing happens after sizing, so the chart first appears at its scaled size with the
            // stored value.
            this.Background = ROGPieChartImage.BackgroundImage;

            ROGComponent_ChangeSize();

            ChangePieChart(g_CurrentPrecentage);

            ROGBase.ROGControlSizeChangeEvent += ROGComponent_ChangeSize;
        }






        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ROGBase.ROGControlSizeChangeEvent -= ROGComponent_ChangeSize;
        }



        /// <summary>
        /// The image is chosen in 5% steps, e.g. 37 gives block 7 and the file
        /// briveria_rog_round_graph_7unit.png. Values 0..4 leave the previous image in place, while
        /// the text still updates.
        /// </summary>
        public void ChangePieChart(int PrecentageValue)
        {
            int Block = PrecentageValue / 5;
            Precentage.DisplayText = PrecentageValue.ToString();
            // Block 20 covers 100 to 104 and gives briveria_rog_round_graph_20unit.png. Values of
            // 105 and up give 21 or more and, like negative values, keep the previous image.
            if (Block > 0 && Block <= 20)
            {
                PieChart.Source = new BitmapImage(new Uri(ROGBase.UsedUIResourcePath + @"briveria_rog_round_graph_" + Block.ToString() + "unit.png"));
            }
        }


        public void ROGComponent_ChangeSize()
        {

            this.Width = 255 * ROGBase.WidthScale;
            this.Height = 255 * ROGBase.HeightScale;


            // Only Right and Bottom are set. For example, scales of 1.5 and 1.2 give margins of 18
            // and 6.
            Thickness DisplayValueMargin = new Thickness() { Right = 12d * ROGBase.WidthScale, Bottom = 5 * ROGBase.HeightScale };
            DisplayValue.Margin = DisplayValueMargin;

        }



    }
}
