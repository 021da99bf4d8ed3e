/*
 * Runs a row of four image buttons, setting, minimize, status and close, whose pictures switch
 * between normal, hover and press as the mouse moves and clicks. Each button is an Image whose Tag
 * names it, and the mouse handlers pass that tag to ButtonStatus to pick the picture. On release
 * the status button flips the static IsWindowModel, and any button release reports its Tag through
 * ELVAVELControlNotifyEvent. Sizes follow the ELVAVELBase scale factors, applied on Loaded and on
 * each scale change until Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
    /// <summary>
    /// ELVAVELWindowStatusButton.xaml 的互動邏輯
    /// </summary>
    public partial class ELVAVELWindowStatusButton : UserControl
    {
        /// <summary>
        /// Indexes 0 normal, 1 hover, 2 press match the status values passed to ButtonStatus; the
        /// maximize set shows while IsWindowModel is true and the restore set otherwise.
        /// </summary>
        private static class ELVAVELWindowStatusImage
        {
	        public static BitmapImage[] MaximizeImage = new BitmapImage[3];
	        public static BitmapImage[] WindowImage = new BitmapImage[3];
	        public static BitmapImage[] CollapseImage = new BitmapImage[3];
	        public static BitmapImage[] CloseImage = new BitmapImage[3];
	        public static BitmapImage[] SettingImage = new BitmapImage[3];

	        /// <summary>
	        /// Runs on first access, so ELVAVELBase.UsedUIResourcePath must already be set by
	        /// then. A later change to the path does not reload these images.
	        /// </summary>
	        static ELVAVELWindowStatusImage()
	        {
		        LoadUILibrary();
	        }

	        private static void LoadUILibrary()
            {
                MaximizeImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_maximize_normal.png"));
                MaximizeImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_maximize_hover.png"));
                MaximizeImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_maximize_press.png"));

                WindowImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_system_restore_normal.png"));
                WindowImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_system_restore_hover.png"));
                WindowImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_system_restore_press.png"));

                CollapseImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_collapse_normal.png"));
                CollapseImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_collapse_hover.png"));
                CollapseImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_collapse_press.png"));

                CloseImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_close_normal.png"));
                CloseImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_close_hover.png"));
                CloseImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btn_window_close_press.png"));

                SettingImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btm_system_setting_normal.png"));
                SettingImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btm_system_setting_hover.png"));
                SettingImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_btm_system_setting_press.png"));
            }
        }

        /// <summary>
        /// Static, so all instances share one mode; a toggle in one changes which status image the
        /// others pick on their next update.
        /// </summary>
        public static bool IsWindowModel = false;

        /// <summary>
        /// Handlers are kept in the private multicast field; Delegate.Combine and Remove treat a
        /// null side as empty, so the first add needs no setup and removing the last handler leaves
        /// null.
        /// </summary>
        public event ELVAVELControlNotifyDelegate ELVAVELControlNotifyEvent
        {
            add
            {
                ELVAVELControlNotifyCallback = (ELVAVELControlNotifyDelegate)Delegate.Combine(ELVAVELControlNotifyCallback, value);
            }
            remove
            {
                ELVAVELControlNotifyCallback = (ELVAVELControlNotifyDelegate)Delegate.Remove(ELVAVELControlNotifyCallback, value);
            }
        }

        private ELVAVELControlNotifyDelegate ELVAVELControlNotifyCallback = null;

        public ELVAVELWindowStatusButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initial sources are set here rather than in XAML. The status button's source is left to
        /// ELVAVELComponent_ChangeSize, which picks it from IsWindowModel.
        /// </summary>
        private void ELVAVELComponent_Loaded(Object sender, RoutedEventArgs e)
        {
            this.closebtn.Source = ELVAVELWindowStatusImage.CloseImage[0];
            this.minimumbtn.Source = ELVAVELWindowStatusImage.CollapseImage[0];
            this.settingbtn.Source = ELVAVELWindowStatusImage.SettingImage[0];
            ELVAVELComponent_ChangeSize();
            ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        /// <summary>
        /// Detaching keeps the static scale event from calling and holding this control after it is
        /// unloaded.
        /// </summary>
        private void UserControl_Unloaded(Object sender, RoutedEventArgs e)
        {
            ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
        }

        /// <summary>
        /// Sizes come from a base layout scaled by ELVAVELBase. For example, WidthScale 1.5 gives
        /// 75-wide side buttons and a 112.5-wide close button.
        /// </summary>
        public void ELVAVELComponent_ChangeSize()
        {
            double ImageButtonWidth = 50 * ELVAVELBase.WidthScale;
            settingbtn.Width = ImageButtonWidth;
            minimumbtn.Width = ImageButtonWidth;
            statusbtn.Width = ImageButtonWidth;
            closebtn.Width = 75 * ELVAVELBase.WidthScale;

            double ImageButtonHeight = 40 * ELVAVELBase.HeightScale;

            minimumbtn.Height = ImageButtonHeight;
            statusbtn.Height = ImageButtonHeight;
            closebtn.Height = ImageButtonHeight;
            settingbtn.Height = ImageButtonHeight;
            
            // The base width of 245 is three 50-wide buttons, the 75-wide close button and 5 on
            // each side of the status and setting buttons: 150 + 75 + 20.
            this.Width = 245 * ELVAVELBase.WidthScale;
            this.Height = 50 * ELVAVELBase.HeightScale;

            Thickness ImageMargin = new Thickness();
            // Thickness is a struct, so each Margin assignment takes its own copy and later
            // changes to ImageMargin leave those margins alone.
            ImageMargin.Right = ImageMargin.Left = 5 * ELVAVELBase.WidthScale;
            
            statusbtn.Margin = ImageMargin;
            settingbtn.Margin = ImageMargin;

            ImageMargin.Top = 0;
            // The control itself gets the same scaled side margins with no top margin.
            this.Margin = ImageMargin;

            // A resize also resets the status image to its normal picture for the current mode.
            if (IsWindowModel)
                statusbtn.Source = ELVAVELWindowStatusImage.MaximizeImage[0];
            else
                statusbtn.Source = ELVAVELWindowStatusImage.WindowImage[0];
        }

        private void ELVAVELComponent_MouseLeave(Object sender, MouseEventArgs e)
        {
            // The Tag must be Minimum, Status, Close or Setting; any other tag leaves the images
            // unchanged.
            Image _sender = sender as Image;
            ButtonStatus(_sender.Tag.ToString(), 0);
        }

        private void ELVAVELComponent_MouseEnter(Object sender, MouseEventArgs e)
        {
            Image _sender = sender as Image;
            ButtonStatus(_sender.Tag.ToString(), 1);
        }

        private void ELVAVELComponent_MouseLeftButtonStatus(Object sender, MouseButtonEventArgs e)
        {
            Image _sender = sender as Image;
            if (e.ButtonState == MouseButtonState.Released)
            {
                // The normal image is set before IsWindowModel flips, so the status button keeps
                // the previous mode's picture until the next enter, leave or resize.
                ButtonStatus(_sender.Tag.ToString(), 0);
                if (_sender.Name == this.statusbtn.Name)
                {
                    IsWindowModel = !IsWindowModel;
                }
                // Subscribers receive the Tag object, and for the status button IsWindowModel
                // already holds the new mode.
                if (ELVAVELControlNotifyCallback != null)
                    ELVAVELControlNotifyCallback(_sender.Tag);
            }
            else
                ButtonStatus(_sender.Tag.ToString(), 2);
        }

        /// <summary>
        /// status must be 0 to 2, since each image array has three entries; an unknown index
        /// changes nothing.
        /// </summary>
        public void ButtonStatus(string index, int status)
        {
            if (index == "Minimum")
            {
                minimumbtn.Source = ELVAVELWindowStatusImage.CollapseImage[status];
            }
            else if (index == "Status")
            {
                if (IsWindowModel)
                    statusbtn.Source = ELVAVELWindowStatusImage.MaximizeImage[status];
                else
                    statusbtn.Source = ELVAVELWindowStatusImage.WindowImage[status];
            }
            else if (index == "Close")
            {
                closebtn.Source = ELVAVELWindowStatusImage.CloseImage[status];
            }
            else if (index == "Setting")
            {
                settingbtn.Source = ELVAVELWindowStatusImage.SettingImage[status];
            }
        }
    }
}
