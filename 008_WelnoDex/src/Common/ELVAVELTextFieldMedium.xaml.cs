/*
 * Pairs a background image with an inner text field, keeping the field's text and read-only state
 * in step with DisplayText and DisableInputText, and reports the text to
 * ELVAVELControlNotifyEvent. Values set before load are stored and applied in
 * ELVAVELComponent_Loaded; after load the setters push them to the field at once. Subscribers hear
 * the text, with the Tag, on the first key after focus arrives and again when focus leaves. Focus
 * shows the pressed image only when the field is editable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public partial class ELVAVELTextFieldMedium : UserControl
	{
		public static class ELVAVELTextFielMediumImage
		{
			public static BitmapImage[] Image;

			static ELVAVELTextFielMediumImage()
			{
				Image = new BitmapImage[2];
				LoadUILibrary();
			}

			private static void LoadUILibrary()
			{
				Image[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_medium_default.png"));
				Image[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_textfield_medium_press.png"));
			}
		}

		public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(ELVAVELTextFieldMedium), new PropertyMetadata("", DisplayTextChangedEvent));

		public static readonly DependencyProperty DisableInputTextProperty = DependencyProperty.Register("DisableInputText", typeof(bool), typeof(ELVAVELTextFieldMedium), new PropertyMetadata(false, DisableInputTextChangedEvent));

		private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;

		/// <summary>
		/// Backing store for DisableInputText; the getter reads this field rather than the
		/// dependency property.
		/// </summary>
		private bool g_DisableInputText;

		/// <summary>
		/// True until the first key after focus arrives; both focus gain and focus loss reset it,
		/// so each editing session reports its starting text once.
		/// </summary>
		private bool IsFirstKeyDown = true;

		public event ELVAVELControlEventHandler ELVAVELControlNotifyEvent
		{
			add { ELVAVELControlNotifyCallback += value; }
			remove { ELVAVELControlNotifyCallback -= value; }
		}

		/// <summary>
		/// Passes a non-null value through the setter; storing an equal value raises no further
		/// change, so this does not recurse.
		/// </summary>
		private static void DisplayTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			if (dependencyObject is ELVAVELTextFieldMedium && args.NewValue != null)
			{
				((ELVAVELTextFieldMedium)dependencyObject).DisplayText = args.NewValue.ToString();
			}
		}

		public string DisplayText
		{
			get { return (string)GetValue(DisplayTextProperty); }
			set
			{
				SetValue(DisplayTextProperty, value);
				// Before load the inner field is left alone; ELVAVELComponent_Loaded copies
				// DisplayText into it instead.
				if (IsLoaded)
				{
					TextField.Text = value;
				}
			}
		}

		private static void DisableInputTextChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			if (dependencyObject is ELVAVELTextFieldMedium && args.NewValue != null)
			{
				((ELVAVELTextFieldMedium)dependencyObject).DisableInputText = (bool)args.NewValue;
			}
		}

		public bool DisableInputText
		{
			get { return g_DisableInputText; }
			set
			{
				g_DisableInputText = value;
				// Before load only the field is stored; ELVAVELComponent_Loaded applies it as
				// IsReadOnly.
				if (IsLoaded)
				{
					TextField.IsReadOnly = value;
				}
			}
		}

		public ELVAVELTextFieldMedium()
		{
			InitializeComponent();
		}

		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			// Applies the state stored before load, which the setters skipped while IsLoaded was
			// false.
			TextField.IsReadOnly = g_DisableInputText;
			TextFiledImage.Source = ELVAVELTextFielMediumImage.Image[0];
			TextField.Text = DisplayText;
			ELVAVELComponent_ChangeSize();
			ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
			this.GotFocus += ELVAVELTextFieldLong_GotFocus;
			this.LostFocus += ELVAVELTextFieldLong_LostFocus;
			this.KeyDown += ELVAVELTextFieldMedium_KeyDown;
		}

		private void ELVAVELTextFieldMedium_KeyDown(object sender, KeyEventArgs e)
		{
			// The flag is cleared only when a subscriber exists, so with no subscriber the
			// first-key report stays pending.
			if (IsFirstKeyDown && ELVAVELControlNotifyCallback != null)
			{
				IsFirstKeyDown = false;
				// Sends the text as it stands when the key event reaches this control.
				ELVAVELControlNotifyCallback(Tag, TextField.Text);
			}
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			this.GotFocus -= ELVAVELTextFieldLong_GotFocus;
			this.LostFocus -= ELVAVELTextFieldLong_LostFocus;
			this.KeyDown -= ELVAVELTextFieldMedium_KeyDown;
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
		}

		public void ELVAVELComponent_ChangeSize()
		{
			// Outer 204 by 54 and inner 180 by 50 plus a 20 font, all scaled, so WidthScale and
			// HeightScale of 1.25 give 255 by 67.5, 225 by 62.5 and a 25 font.
			Width = 204.0 * ELVAVELBase.WidthScale;
			Height = 54.0 * ELVAVELBase.HeightScale;
			TextField.Width = 180.0 * ELVAVELBase.WidthScale;
			TextField.Height = 50.0 * ELVAVELBase.HeightScale;
			TextField.FontSize = 20.0 * ELVAVELBase.WidthScale;
		}

		private void ELVAVELTextFieldLong_LostFocus(object sender, RoutedEventArgs e)
		{
			// Reset so the next focus starts a new session with its own first-key report.
			IsFirstKeyDown = true;
			TextFiledImage.Source = ELVAVELTextFielMediumImage.Image[0];
			if (ELVAVELControlNotifyCallback != null)
			{
				ELVAVELControlNotifyCallback(Tag, TextField.Text);
			}
		}

		private void ELVAVELTextFieldLong_GotFocus(object sender, RoutedEventArgs e)
		{
			IsFirstKeyDown = true;
			// A read-only field keeps the default image while focused, so focusing it shows no
			// change.
			if (!TextField.IsReadOnly)
			{
				TextFiledImage.Source = ELVAVELTextFielMediumImage.Image[1];
			}
		}
	}
}
