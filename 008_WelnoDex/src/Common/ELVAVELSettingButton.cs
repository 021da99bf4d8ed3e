/*
 * Gives the settings button its four state pictures and keeps its size in step with the shared
 * scale. The pictures load once into a static array that every instance shares. On Loaded, each
 * instance takes that array, shows the normal picture, sizes itself and subscribes to the global
 * size-change event, which Unloaded removes again.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WelnoDex.Common
{
	public class ELVAVELSettingButton : ELVAVELIconBotton
	{
		//建構構函數--------------------------------------------------------

		public ELVAVELSettingButton()
		{
			this.Loaded += new RoutedEventHandler(ELVAVELWindowCloseButton_Loaded);
			this.Unloaded += new RoutedEventHandler(UserControl_Unloaded);
		}

		//事件----------------------------------------------------------------
		private void ELVAVELWindowCloseButton_Loaded(object sender, RoutedEventArgs e)
		{
			// The first access to the nested static class runs its static constructor, so
			// UsedUIResourcePath must already hold the resource folder by this point.
			this.BackgroundImage = ELVAVELSettingButtonImage.BackgroundImage;
			this.Source = BackgroundImage[(int)(ButtonStatus.Normal)];

			ELVAVELComponent_ChangeSize();
			// The event is static and holds this control through the delegate, so the removal in
			// Unloaded is what lets a control that has left the tree stop reacting and be
			// collected.
			ELVAVELBase.ELVAVELControlSizeChangeEvent += new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);

			IsEnabledChanged += new DependencyPropertyChangedEventHandler(ELVAVELComponent_IsEnabledChanged);
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			ELVAVELBase.ELVAVELControlSizeChangeEvent -= new ELVAVELControlSizeChangeDelegate(ELVAVELComponent_ChangeSize);
		}

		private static class ELVAVELSettingButtonImage
		{
			public static BitmapImage[] BackgroundImage;
			static ELVAVELSettingButtonImage()
			{
				// Slot order is normal, hover, press, disable, the same order the ButtonStatus
				// values are cast to when indexing.
				BackgroundImage = new BitmapImage[4];
				LoadUILibrary();

			}

			//BackgroundImage---------------------
			private static void LoadUILibrary()
			{
				BackgroundImage[0] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_btn_settings_normal.png"));
				BackgroundImage[1] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_btn_settings_hover.png"));
				BackgroundImage[2] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_btn_settings_press.png"));
				BackgroundImage[3] = new BitmapImage(new Uri(ELVAVELBase.UsedUIResourcePath + @"briveria_elvavel_btn_settings_disable.png"));
			}
		}
	}
}
