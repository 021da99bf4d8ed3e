/*
 * Shows a label as a sub-tab whose background switches among three shared image brushes as the
 * pointer enters, leaves, presses and releases. The brushes are built once, on first use of the
 * nested static class, from files under ELVAVELBase.UsedUIResourcePath, so every sub-tab shares
 * the same instances. Loading attaches the mouse handlers and joins the shared size-change event,
 * and unloading detaches them, so a tab that loads again subscribes afresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public class ELVAVELSubTab : Label
	{
		public static class ELVAVELSubTabImage
		{
			/// <summary>
			/// Index 0 is the resting look, 1 the hover look and 2 the pressed look; the handlers
			/// below rely on this order.
			/// </summary>
			public static ImageBrush[] BackgroundImage;

			static ELVAVELSubTabImage()
			{
				BackgroundImage = new ImageBrush[3];
				LoadUILibrary();
			}

			private static void LoadUILibrary()
			{
				BackgroundImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_subtab_normal.png")));
				BackgroundImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_subtab_hover.png")));
				BackgroundImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_subtab_press.png")));
			}
		}

		/// <summary>
		/// Font size captured at first load, before any scaling; zero means it has not been
		/// captured yet.
		/// </summary>
		private double Default_Font_Size;

		public ELVAVELSubTab()
		{
			base.Loaded += ELVAVELComponent_Loaded;
		}

		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			// Only the first load records the size, so a later load does not take an already
			// scaled font as its base and scale it twice.
			if (Default_Font_Size == 0.0) Default_Font_Size = base.FontSize;
			base.Background = ELVAVELSubTabImage.BackgroundImage[0];
			base.Width = ELVAVELSubTabImage.BackgroundImage[0].ImageSource.Width;
			base.Height = ELVAVELSubTabImage.BackgroundImage[0].ImageSource.Height;
			base.MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseEnter += ELVAVELComponent_MouseEnter;
			base.MouseLeave += ELVAVELComponent_MouseLeave;
			base.Unloaded += UserControl_Unloaded;
			// The static event holds a reference to this tab until Unloaded removes it again.
			ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
			ELVAVELComponent_ChangeSize();
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			base.MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseLeftButtonUp -= ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseEnter -= ELVAVELComponent_MouseEnter;
			base.MouseLeave -= ELVAVELComponent_MouseLeave;
			base.Unloaded -= UserControl_Unloaded;
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
		}

		private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
		{
			base.Background = ELVAVELSubTabImage.BackgroundImage[0];
		}

		private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
		{
			base.Background = ELVAVELSubTabImage.BackgroundImage[1];
		}

		private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				base.Background = ELVAVELSubTabImage.BackgroundImage[2];
			} else
			{
				// Release returns to the resting image, not the hover image, even while the
				// pointer is still over the tab.
				base.Background = ELVAVELSubTabImage.BackgroundImage[0];
			}
		}

		/// <summary>
		/// Scales a fixed 200 by 50 size and the captured font size, so WidthScale 1.5 and
		/// HeightScale 1.2 with a 14 font give 300 by 60 and a 21 font.
		/// </summary>
		public void ELVAVELComponent_ChangeSize()
		{
			base.Width = 200.0 * ELVAVELBase.WidthScale;
			base.Height = 50.0 * ELVAVELBase.HeightScale;
			base.FontSize = Default_Font_Size * ELVAVELBase.WidthScale;
		}
	}
}
