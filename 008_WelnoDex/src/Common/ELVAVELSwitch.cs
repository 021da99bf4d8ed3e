/*
 * Provides an abstract image toggle that shows a picture from ONImage or OFFImage according to
 * IsChecked and the pointer, and flips IsChecked on each left-button press. Subclasses fill both
 * arrays in the order normal, hover, disabled, and may override ELVAVELComponent_Loaded for their
 * own setup. The constructor attaches the mouse handlers, Unloaded removes them, and the next
 * Loaded attaches them again through ELVAVELSwitch_Loaded, which stays attached for the life of
 * the object. Each toggle raises ELVAVELControlNotifyEvent with the Tag and the new state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public abstract class ELVAVELSwitch : Image
	{
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ELVAVELSwitch), new PropertyMetadata(false, IsCheckedChangedEvent));
		
		private ELVAVELControlEventHandler ELVAVELControlNotifyCallback;

		private bool handlersDetached;
		
		protected BitmapImage[] ONImage;
		protected BitmapImage[] OFFImage;

		/// <summary>
		/// Sends changes made through the dependency property, such as by binding, into the
		/// IsChecked setter so the image is repainted; the setter then stores an equal value, which
		/// WPF does not count as a change, so this callback does not run again.
		/// </summary>
		private static void IsCheckedChangedEvent(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			if (dependencyObject is ELVAVELSwitch && args.NewValue != null)
			{
				((ELVAVELSwitch)dependencyObject).IsChecked = (bool)args.NewValue;
			}
		}

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set
			{
				SetValue(IsCheckedProperty, value);
				// Only a loaded switch repaints; setting the state before load just stores it.
				if (IsLoaded)
				{
					NormalStatus();
				}
			}
		}

		public event ELVAVELControlEventHandler ELVAVELControlNotifyEvent
		{
			add { ELVAVELControlNotifyCallback += value; }
			remove { ELVAVELControlNotifyCallback -= value; }
		}

		public ELVAVELSwitch()
		{
			AttachHandlers();
			base.Loaded += ELVAVELSwitch_Loaded;
		}

		/// <summary>
		/// The handlers that Unloaded removes.
		/// </summary>
		private void AttachHandlers()
		{
			base.Loaded += ELVAVELComponent_Loaded;
			MouseLeftButtonDown += ELVAVELComponent_MouseLeftButtonStatus;
			MouseLeftButtonUp += ELVAVELComponent_MouseLeftButtonStatus;
			MouseEnter += ELVAVELComponent_MouseEnter;
			MouseLeave += ELVAVELComponent_MouseLeave;
			base.Unloaded += ELVAVELSwitch_Unloaded;
		}

		private void ELVAVELSwitch_Loaded(object sender, RoutedEventArgs e)
		{
			// Handlers removed at unload are attached again when the switch is shown again.
			if (handlersDetached)
			{
				handlersDetached = false;
				AttachHandlers();
				// Called directly so the subclass setup also runs for the load that reattached it.
				ELVAVELComponent_Loaded(sender, e);
			}
		}

		private void ELVAVELSwitch_Unloaded(object sender, RoutedEventArgs e)
		{
			base.Loaded -= ELVAVELComponent_Loaded;
			MouseLeftButtonDown -= ELVAVELComponent_MouseLeftButtonStatus;
			MouseLeftButtonUp -= ELVAVELComponent_MouseLeftButtonStatus;
			MouseEnter -= ELVAVELComponent_MouseEnter;
			MouseLeave -= ELVAVELComponent_MouseLeave;
			base.Unloaded -= ELVAVELSwitch_Unloaded;
			// ELVAVELSwitch_Loaded is left attached, which is what lets it see the next load and
			// restore everything removed here.
			handlersDetached = true;
		}

		protected virtual void ELVAVELComponent_Loaded(object sender, RoutedEventArgs e)
		{
		}

		public void NormalStatus()
		{
			if (ONImage != null && OFFImage != null)
			{
				if (IsChecked)
				{
					base.Source = ONImage[0];
				} else
				{
					base.Source = OFFImage[0];
				}
			}
		}

		public void DisableStatus()
		{
			if (IsChecked)
			{
				base.Source = ONImage[2];
			} else
			{
				base.Source = OFFImage[2];
			}
		}

		public void HoverStatus()
		{
			if (IsChecked)
			{
				base.Source = ONImage[1];
			} else
			{
				base.Source = OFFImage[1];
			}
		}

		private void ELVAVELComponent_MouseLeave(object sender, MouseEventArgs e)
		{
			NormalStatus();
		}

		private void ELVAVELComponent_MouseEnter(object sender, MouseEventArgs e)
		{
			HoverStatus();
		}

		/// <summary>
		/// Only the press toggles; the release that also arrives here is ignored, so one click
		/// flips the state once.
		/// </summary>
		private void ELVAVELComponent_MouseLeftButtonStatus(object sender, MouseButtonEventArgs e)
		{
			if (e.ButtonState == MouseButtonState.Pressed)
			{
				// Toggling through the setter repaints with the normal image, so the hover look
				// returns only when the pointer enters again.
				IsChecked = !IsChecked;
				if (ELVAVELControlNotifyCallback != null)
				{
					ELVAVELControlNotifyCallback(base.Tag, IsChecked);
				}
			}
		}

		/// <summary>
		/// When hooked to IsEnabledChanged, this shows the disabled image at index 2 on disable and
		/// the normal image on enable.
		/// </summary>
		protected void ELVAVELComponent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				NormalStatus();
			} else
			{
				DisableStatus();
			}
		}
	}
}
