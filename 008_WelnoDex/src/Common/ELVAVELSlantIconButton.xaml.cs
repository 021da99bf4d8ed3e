/*
 * Drives a slanted icon button whose control background is one of four shared image brushes
 * (normal, hover, pressed, disabled) with a list icon drawn on top. A nested static class builds
 * the brushes and the icon once, and every instance uses them. Loaded picks the brush from the
 * enabled state, sets the icon and the scaled size, and hooks the mouse, enabled-state and global
 * size-change events. Unloaded unhooks exactly those handlers, so a later Loaded does not stack
 * duplicates.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	/// <summary>
	/// ELVAVELSlantIconButton.xaml 的互動邏輯
	/// </summary>
	public partial class ELVAVELSlantIconButton : UserControl
	{
		//Integer-------------------------
		public int ButtonType { get; set; }

		//建構構函數-------------------
		public ELVAVELSlantIconButton()
		{
			InitializeComponent();
		}

		//事件------------------------
		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			ButtonStatus(IsEnabled);

			// IconImage has only one entry, so a ButtonType other than 0 throws
			// IndexOutOfRangeException.
			IconImage.Source = ELVAVELSlantIcon.IconImage[ButtonType];

			ELVAVELComponent_ChangeSize();

			MouseLeftButtonDown += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseLeftButtonUp += new MouseButtonEventHandler(ELVAVELComponent_MouseLeftButtonStatus);
			MouseEnter += new MouseEventHandler(ELVAVELComponent_MouseEnter);
			MouseLeave += new MouseEventHandler(ELVAVELComponent_MouseLeave);
			IsEnabledChanged += new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);

			// Without the matching removal in Unloaded, this static event would keep the control
			// alive and keep resizing it.
			ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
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
			// The brush paints the control's own Background instead of an inner Image, and the
			// same brush object is shared across instances.
			Background = ELVAVELSlantIcon.BackgroundImage[0];
		}

		private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
		{
			Background = ELVAVELSlantIcon.BackgroundImage[1];
		}

		private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
		{
			// Releasing the button restores the normal brush rather than the hover brush, even
			// while the pointer is still over the control.
			if (e.ButtonState == MouseButtonState.Released)
				Background = ELVAVELSlantIcon.BackgroundImage[0];
			else
				Background = ELVAVELSlantIcon.BackgroundImage[2];
		}

		//---------------------------------------------------------
		public void ELVAVELComponent_ChangeSize()
		{
			// The base size is 77 by 50, scaled separately on each axis; for example, WidthScale
			// 1.5 and HeightScale 1.2 give 115.5 by 60.
			this.Width = 77 * ELVAVELBase.WidthScale;
			this.Height = 50 * ELVAVELBase.HeightScale;
		}

		//---------------------------------------------------------
		protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// NewValue is the enabled flag after the change, boxed as object.
			ButtonStatus((bool)(e.NewValue));
		}

		//---------------------------------------------------------
		private void ButtonStatus(bool IsEnable)
		{
			// Only two outcomes are possible here: slot 0 when enabled and slot 3 when disabled.
			if (IsEnable)
			{
				Background = ELVAVELSlantIcon.BackgroundImage[0];
			}
			else
			{
				Background = ELVAVELSlantIcon.BackgroundImage[3];
			}
		}

		public static class ELVAVELSlantIcon
		{
			public static ImageBrush[] BackgroundImage;
			public static BitmapImage[] IconImage;

			static ELVAVELSlantIcon()
			{
				// Slots follow normal, hover, press, disable, and the brushes wrap bitmaps built
				// from UsedUIResourcePath as it stands on first access.
				BackgroundImage = new ImageBrush[4];
				IconImage = new BitmapImage[1];

				LoadUILibrary();
			}

			//BackgroundImage---------------------
			private static void LoadUILibrary()
			{
				BackgroundImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_slant_normal.png")));
				BackgroundImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_slant_hover.png")));
				BackgroundImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_slant_press.png")));
				BackgroundImage[3] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_btn_slant_disable.png")));

				//IconImage---------------------
				IconImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_ic_list.png"));
			}
		}
	}
}
