/*
 * Drives a settings icon button built from a background picture and an icon picture. The
 * background switches among normal, hover, pressed and disabled as the mouse moves and the enabled
 * state changes. All pictures come from a nested static class that loads them once and shares them
 * with every instance. Loaded sets the first pictures and the size, then attaches the mouse,
 * enabled-state and global size-change handlers. Unloaded detaches that same set, so a control
 * that is loaded again holds one subscription of each.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	/// <summary>
	/// ELVAVELSettingIconButton.xaml 的互動邏輯
	/// </summary>
	public partial class ELVAVELSettingIconButton : UserControl
	{
		//IconButtonType 圖示按鈕類型-------
		public int ButtonType { get; set; }

		//建構構函數------------------------
		public ELVAVELSettingIconButton()
		{
			InitializeComponent();
		}

		//事件-----------------------------
		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			ButtonStatus(IsEnabled);

			// ButtonType indexes IconImage, which has a single entry, so any value other than 0
			// throws IndexOutOfRangeException here.
			IconImage.Source = ELVAVELSettingIcon.IconImage[ButtonType];

			ELVAVELComponent_ChangeSize();

			MouseLeftButtonDown += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseLeftButtonUp += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseEnter += new MouseEventHandler(ELVAVELComponent_MouseEnter);
			MouseLeave += new MouseEventHandler(ELVAVELComponent_MouseLeave);
			IsEnabledChanged += new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);

			// Subscribing to the static event lets a global rescale resize every loaded instance
			// at once.
			ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// A new delegate for the same method and target equals the one added in Loaded, so
			// each removal cancels its matching addition.
			MouseLeftButtonDown -= new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseLeftButtonUp -= new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseEnter -= new MouseEventHandler(ELVAVELComponent_MouseEnter);
			MouseLeave -= new MouseEventHandler(ELVAVELComponent_MouseLeave);
			IsEnabledChanged -= new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);

			ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
		}

		//事件-----------------------------
		private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
		{
			BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[0];
		}

		private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
		{
			BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[1];
		}

		private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
		{
			// On release the background goes back to the normal picture, not the hover one, even
			// though the pointer is still over the control.
			if (e.ButtonState == MouseButtonState.Released)
				BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[0];
			else
				BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[2];
		}

		//---------------------------------------------------------
		public void ELVAVELComponent_ChangeSize()
		{
			// The base size is 52 by 50, scaled separately on each axis; for example, WidthScale
			// 1.5 and HeightScale 1.2 give 78 by 60.
			Width = 52 * ELVAVELBase.WidthScale;
			Height = 50 * ELVAVELBase.HeightScale;
		}

		//---------------------------------------------------------
		protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ButtonStatus((bool)(e.NewValue));
		}

		//---------------------------------------------------------
		private void ButtonStatus(bool IsEnable)
		{
			// Disabling always shows slot 3, and enabling always shows slot 0, whatever hover or
			// press picture was showing before.
			if (IsEnable)
			{
				BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[0];
			}
			else
			{
				BackgourndImage.Source = ELVAVELSettingIcon.BackgroundImage[3];
			}
		}
		/// <summary>
		/// The static constructor runs once, on first access, so the paths built from
		/// UsedUIResourcePath at that moment stay fixed afterwards. new Uri needs an absolute path
		/// and throws on any other.
		/// </summary>
		public static class ELVAVELSettingIcon
		{
			public static BitmapImage[] BackgroundImage;
			public static BitmapImage[] IconImage;

			static ELVAVELSettingIcon()
			{
				BackgroundImage = new BitmapImage[4];
				IconImage = new BitmapImage[1];

				LoadUILibrary();
			}

			//BackgroundImage---------------------
			private static void LoadUILibrary()
			{
				BackgroundImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_settings_normal.png"));
				BackgroundImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_settings_hover.png"));
				BackgroundImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_settings_press.png"));
				BackgroundImage[3] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_settings_disable.png"));

				//IconImage---------------------
				IconImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_list.png"));
			}
		}
	}
}
