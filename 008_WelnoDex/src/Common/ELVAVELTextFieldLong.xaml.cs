/*
 * Pairs a background image with an inner text field, swapping the image between default and
 * pressed as focus enters and leaves, and reports the text to ELVAVELControlNotifyEvent.
 * Subscribers receive the Tag and the text on every text change and again when focus leaves. The
 * two images are shared and loaded once. ELVAVELComponent_Loaded sizes the control from the shared
 * scale factors and attaches the size-change and focus handlers, which UserControl_Unloaded
 * removes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public partial class ELVAVELTextFieldLong : UserControl
	{
		public static class ELVAVELTextFieldLongImage
		{
			public static BitmapImage[] Image;

			static ELVAVELTextFieldLongImage()
			{
				Image = new BitmapImage[2];
				LoadUILibrary();
			}

			private static void LoadUILibrary()
			{
				Image[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_long_default.png"));
				Image[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_long_press.png"));
			}
		}

		public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(ELVAVELTextFieldLong), new PropertyMetadata(null, DisplayTextChangedEvent));

		private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;

		public event ELVAVELControlEventHandler ELVAVELControlNotifyEvent
		{
			add { ELVAVELControlNotifyCallback += value; }
			remove { ELVAVELControlNotifyCallback -= value; }
		}

		/// <summary>
		/// Passes a non-null value back through the setter as text; storing an equal value raises
		/// no further change, so this does not recurse, and a null value is skipped.
		/// </summary>
		private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			if (dependencyObject is ELVAVELTextFieldLong && args.NewValue != null)
			{
				((ELVAVELTextFieldLong)dependencyObject).DisplayText = args.NewValue.ToString();
			}
		}

		public string DisplayText
		{
			get { return (string)GetValue(DisplayTextProperty); }
			set { SetValue(DisplayTextProperty, value); }
		}

		public ELVAVELTextFieldLong()
		{
			InitializeComponent();
		}

		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			TextFiledImage.Source = ELVAVELTextFieldLongImage.Image[0];
			ELVAVELComponent_ChangeSize();
			ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
			// GotFocus and LostFocus bubble up from the inner field, so these fire when it gains
			// or loses focus.
			this.GotFocus += ELVAVELTextFieldLong_GotFocus;
			this.LostFocus += ELVAVELTextFieldLong_LostFocus;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			this.GotFocus -= ELVAVELTextFieldLong_GotFocus;
			this.LostFocus -= ELVAVELTextFieldLong_LostFocus;
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
		}

		public void ELVAVELComponent_ChangeSize()
		{
			// Outer 269 by 54 and inner 250 by 50 units plus a 20 font, all scaled, so WidthScale
			// and HeightScale of 0.5 give 134.5 by 27, 125 by 25 and a 10 font.
			Width = 269.0 * ELVAVELBase.WidthScale;
			Height = 54.0 * ELVAVELBase.HeightScale;
			TextField.Width = 250.0 * ELVAVELBase.WidthScale;
			TextField.Height = 50.0 * ELVAVELBase.HeightScale;
			TextField.FontSize = 20.0 * ELVAVELBase.WidthScale;
		}

		private void ELVAVELTextFieldLong_LostFocus(object sender, RoutedEventArgs e)
		{
			TextFiledImage.Source = ELVAVELTextFieldLongImage.Image[0];
			// Reports the final text on leaving, even though each edit was already reported
			// through TextField_TextChanged.
			if (ELVAVELControlNotifyCallback != null)
			{
				ELVAVELControlNotifyCallback(Tag, TextField.Text);
			}
		}

		private void ELVAVELTextFieldLong_GotFocus(object sender, RoutedEventArgs e)
		{
			TextFiledImage.Source = ELVAVELTextFieldLongImage.Image[1];
		}

		/// <summary>
		/// Runs on every edit, so subscribers see each intermediate value, not only the finished
		/// text.
		/// </summary>
		private void TextField_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (ELVAVELControlNotifyCallback != null)
			{
				ELVAVELControlNotifyCallback(Tag, TextField.Text);
			}
		}
	}
}
