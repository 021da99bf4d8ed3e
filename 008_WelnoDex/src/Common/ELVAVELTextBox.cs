/*
 * Draws a text box over one of four shared image brushes, with white text and caret, no border,
 * and a size taken from the brush images times the shared scale factors. Hover, press, release and
 * enabling changes swap the brush. When DisableInputText is set, a key filter lets only Left and
 * Right through, so the caret can move but the keyboard cannot edit the text.
 * ELVAVELComponent_Loaded attaches the handlers and the size-change subscription, and
 * UserControl_Unloaded removes them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public class ELVAVELTextBox : TextBox
	{
		public static class ELVAVELButtonImage
		{
			public static ImageBrush[] BackgroundImage;

			static ELVAVELButtonImage()
			{
				// Index 0 normal, 1 hover, 2 pressed, 3 disabled; the brushes are loaded once,
				// when the class is first used, and every instance shares them.
				BackgroundImage = new ImageBrush[4];
				LoadUILibrary();
			}

			private static void LoadUILibrary()
			{
				BackgroundImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_normal.png")));
				BackgroundImage[1] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_hover.png")));
				BackgroundImage[2] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_press.png")));
				BackgroundImage[3] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_disable.png")));
			}
		}

		/// <summary>
		/// Base font size before scaling, fixed rather than read from the control.
		/// </summary>
		private double Default_Font_Size = 20.0;

		/// <summary>
		/// Read at load, unload and enabling changes, so it must be set before the box loads for
		/// the key filter to be attached.
		/// </summary>
		public bool DisableInputText
		{
			get;
			set;
		}

		public ELVAVELTextBox()
		{
			base.Loaded += ELVAVELComponent_Loaded;
		}

		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			base.CaretBrush = Brushes.White;
			base.BorderBrush = Brushes.Transparent;
			base.BorderThickness = default(Thickness);
			base.HorizontalAlignment = HorizontalAlignment.Left;
			base.VerticalAlignment = VerticalAlignment.Center;
			base.VerticalContentAlignment = VerticalAlignment.Center;
			base.HorizontalContentAlignment = HorizontalAlignment.Left;
			base.Foreground = Brushes.White;
			base.Background = ELVAVELButtonImage.BackgroundImage[0];
			base.MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseEnter += ELVAVELComponent_MouseEnter;
			base.MouseLeave += ELVAVELComponent_MouseLeave;
			base.IsEnabledChanged += ELVAVELComponent_IsEnabledChanged;
			base.Unloaded += UserControl_Unloaded;
			// The filter is attached only if input is disabled at load time; changing the flag
			// later neither adds nor removes it.
			if (DisableInputText)
			{
				base.PreviewKeyDown += ELVAVELTextBox_PreviewKeyDown;
			}
			// Sized once now, then again on every later scale change until Unloaded drops the
			// subscription from the static event.
			ELVAVELComponent_ChangeSize();
			ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
			// The filter is removed under the same flag test that was used when attaching it.
			if (DisableInputText)
			{
				base.PreviewKeyDown -= ELVAVELTextBox_PreviewKeyDown;
			}
			base.MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseLeftButtonUp -= ELVAVELComponent_MouseLeftButtonStatus;
			base.MouseEnter -= ELVAVELComponent_MouseEnter;
			base.MouseLeave -= ELVAVELComponent_MouseLeave;
			base.IsEnabledChanged -= ELVAVELComponent_IsEnabledChanged;
			base.Unloaded -= UserControl_Unloaded;
		}

		private void ELVAVELTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Left || e.Key == Key.Right)
			{
				// Arrow keys stay unhandled so they still move the caret; every other key,
				// Backspace and Delete included, is marked handled so the box does not act on it.
				e.Handled = false;
			} else
			{
				e.Handled = true;
			}
		}

		private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
		{
			base.Background = ELVAVELButtonImage.BackgroundImage[0];
		}

		private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
		{
			base.Background = ELVAVELButtonImage.BackgroundImage[1];
		}

		private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				base.Background = ELVAVELButtonImage.BackgroundImage[2];
			} else
			{
				// Release returns to the normal image, not the hover image.
				base.Background = ELVAVELButtonImage.BackgroundImage[0];
			}
		}

		public void ELVAVELComponent_ChangeSize()
		{
			// Width comes from the normal image and height from the hover image, so a 300 by 60
			// image with WidthScale 1.2 and HeightScale 1.0 gives 360 by 60 and a 24 font.
			base.Width = ELVAVELButtonImage.BackgroundImage[0].ImageSource.Width * ELVAVELBase.WidthScale;
			base.Height = ELVAVELButtonImage.BackgroundImage[1].ImageSource.Height * ELVAVELBase.HeightScale;
			base.FontSize = Default_Font_Size * ELVAVELBase.WidthScale;
		}

		protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// A box with input disabled keeps the normal image even when the control is disabled;
			// only an editable box switches to the disabled image at index 3.
			if ((bool)e.NewValue || DisableInputText)
			{
				base.Background = ELVAVELButtonImage.BackgroundImage[0];
			} else if (!DisableInputText)
			{
				base.Background = ELVAVELButtonImage.BackgroundImage[3];
			}
		}
	}
}
