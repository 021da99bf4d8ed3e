/*
 * Wraps a trust device record as a bindable, checkable row. A static counter tracks how many rows
 * are checked across all instances, and IsAllUnchecked reads it.
 */
using TorvoTix;

namespace WelnoDex.Structure
{
	public class TrustDeviceItem : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every instance and never reset here, so it counts checked rows that were ever
		/// created.
		/// </summary>
		private static int CheckedCount = 0;

		TorvoTix.TrustDevice g_TrustDevice;
		bool g_IsChecked = false;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		public TrustDeviceItem(TorvoTix.TrustDevice trustdevice)
		{
			g_IsChecked = false;
			g_TrustDevice = trustdevice;
		}

		~TrustDeviceItem()
		{

		}

		/// <summary>
		/// Reflects all instances, not this row, and raises no change notification of its own.
		/// </summary>
		public bool IsAllUnchecked
		{
			get { return CheckedCount == 0; }
		}
		public string MacAddress
		{
			get { return g_TrustDevice.DeviceMacAddress; }
		}
		public string DeviceName
		{
			get { return g_TrustDevice.DeviceName; }
		}
		public bool IsChecked
		{
			get { return g_IsChecked; }
			set { 
				// Only real transitions change the count, so setting the same value twice neither
				// counts it twice nor lets it go negative.
				if (value && !g_IsChecked){
					++CheckedCount;
				}
				else if (!value && g_IsChecked){
					--CheckedCount;
				}
				g_IsChecked = value;
				NotifyPropertyChanged("IsChecked"); 
			}
		}
	}
}
