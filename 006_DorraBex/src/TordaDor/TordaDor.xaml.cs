using DorraBex.Pipe.MonitorInformation;
using System;
using System.Windows;

namespace TordaDor
{
    /// <summary>
    /// Hidden window that keeps the monitor pipe server open while TordaDor runs.
    /// </summary>
    public partial class MainWindow : Window
    {
        private AsynchronousNamedPipeHelper asynchronousPipeHelper = new AsynchronousNamedPipeHelper();

        public MainWindow()
        {
            InitializeComponent();
            asynchronousPipeHelper.StartReceiveRequired();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            asynchronousPipeHelper.Close();
        }
    }
}
