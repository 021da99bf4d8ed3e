/*
 * A user control that shows an icon, a name and a status line over a shared background image. It
 * sizes itself from the scale factors in ELVAVELBase. Three dependency properties each have a
 * change callback that copies the new value into the matching child element declared in XAML. On
 * Loaded, the control sizes itself, takes the background brush and subscribes to the global resize
 * event. On Unloaded, it unsubscribes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	/// <summary>
	/// ELVAVELImageLabel.xaml 的互動邏輯
	/// </summary>
	public partial class ELVAVELImageLabel : UserControl
	{
		/// <summary>
		/// Thickness is a struct, so each Margin assignment copies the current values and reusing
		/// this field is harmless. Right and Bottom always stay zero.
		/// </summary>
		private Thickness tk = new Thickness();

		/// <summary>
		/// The property is registered as "SetName", matching the wrapper, and that name is what
		/// XAML binds to. With a default of "", the callback runs only once a different value is
		/// set.
		/// </summary>
		public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
			"SetName", typeof(string), typeof(ELVAVELImageLabel), new PropertyMetadata("", DisplayNameChangedEvent));

		public static readonly DependencyProperty DisplayIconProperty = DependencyProperty.Register(
			"SetIcon", typeof(string), typeof(ELVAVELImageLabel), new PropertyMetadata("", DisplayIconChangedEvent));

		public static readonly DependencyProperty DisplayStatusProperty = DependencyProperty.Register(
			"SetStatus", typeof(string), typeof(ELVAVELImageLabel), new PropertyMetadata("", DisplayStatusChangedEvent));

		private static void DisplayStatusChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			var control = dependencyObject as ELVAVELImageLabel;
			// A null new value is ignored, so the label keeps its previous text.
			if (control != null && args.NewValue != null)
			{
				control.DisplayStatus.Content = args.NewValue.ToString();
			}
		}

		private static void DisplayNameChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			var control = dependencyObject as ELVAVELImageLabel;
			if (control != null && args.NewValue != null)
			{
				control.DisplayName.Content = args.NewValue.ToString();
			}
		}


		private static void DisplayIconChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			var control = dependencyObject as ELVAVELImageLabel;
			if (control != null && args.NewValue != null)
			{
				try
				{
					// The value is appended to the resource path. If the URI is malformed or
					// loading fails, the error goes to Debug output and the old image stays.
					control.DisplayIcon.Source = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + args.NewValue.ToString()));
				}
				catch (Exception exception)
				{
					Debug.WriteLine(exception.ToString());
				}

			}
		}

		/// <summary>
		/// The static constructor runs once, on first access, so every label shares the same brush
		/// instance.
		/// </summary>
		public static class ELVAVELLabelBackgroundImage
		{
			public static ImageBrush[] BackgroundImage = new ImageBrush[1];

			static ELVAVELLabelBackgroundImage()
			{
				LoadUILibrary();
			}

			static void LoadUILibrary()
			{
				BackgroundImage[0] = new ImageBrush(new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_ic_bg_gpu.png")));
			}


		}

		public string SetIcon
		{
			get { return (string)GetValue(DisplayIconProperty); }
			set { SetValue(DisplayIconProperty, value); }
		}

		public string SetName
		{
			get { return (string)GetValue(DisplayNameProperty); }
			set { SetValue(DisplayNameProperty, value); }
		}

		public string SetStatus
		{
			get { return (string)GetValue(DisplayStatusProperty); }
			set { SetValue(DisplayStatusProperty, value); }
		}


		public ELVAVELImageLabel()
		{
			InitializeComponent();
		}

		private void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
			ELVAVELComponent_ChangeSize();
			Background = ELVAVELLabelBackgroundImage.BackgroundImage[0];
			// The event is static, so the subscription keeps this control reachable until Unloaded
			// removes it.
			ELVAVELBase.ELVAVELControlSizeChangeEvent += ELVAVELComponent_ChangeSize;
		}

		public void ELVAVELComponent_ChangeSize()
		{
			// With WidthScale 1.5 and HeightScale 2, the control becomes 502.5 by 164.
			Width = 335 * ELVAVELBase.WidthScale;
			Height = 82 * ELVAVELBase.HeightScale;
			DisplayIcon.Width = 35 * ELVAVELBase.WidthScale;
			DisplayIcon.Height = 25 * ELVAVELBase.HeightScale;

			tk.Top = 25 * ELVAVELBase.HeightScale;
			tk.Left = 23 * ELVAVELBase.WidthScale;
			DisplayIcon.Margin = tk;

			tk.Top = 10 * ELVAVELBase.HeightScale;
			tk.Left = 65 * ELVAVELBase.WidthScale;
			DisplayName.Margin = tk;

			// Left still holds 65 × WidthScale from the name step, so the status lines up under
			// the name. This step must stay after it.
			tk.Top = 35 * ELVAVELBase.HeightScale;
			DisplayStatus.Margin = tk;

			DisplayName.FontSize = 18 * ELVAVELBase.WidthScale;
			DisplayStatus.FontSize = 18 * ELVAVELBase.WidthScale;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= ELVAVELComponent_ChangeSize;
		}

		/// <summary>
		/// Does the same as the icon callback, but skips a null or empty path.
		/// </summary>
		private void LoadImage()
		{
			var uri = SetIcon;
			if (!string.IsNullOrEmpty(uri))
			{
				try
				{
					DisplayIcon.Source = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + uri));
				}
				catch (Exception exception)
				{
					Debug.WriteLine(exception.ToString());
				}
			}
		}
	}

}
