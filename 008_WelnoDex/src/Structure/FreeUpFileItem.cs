/*
 * Wraps one process or release-file entry as a bindable list row, holding its title, path, close
 * path, icon and check state, and formatting live CPU and memory readings. Three constructors fill
 * the same fields from different sources: a release-file record, a Metro app record whose icon and
 * title come from its appx manifest, or a desktop process whose icon comes from its tray handle or
 * executable. The two performance counters are public fields assigned from outside the class. The
 * usage properties read them only when the ID is not "0" and a counter is present, and they drop a
 * counter once it throws. IsChecked raises PropertyChanged so bound views refresh.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelvoTro.ELVAVELFreeUpMemory;
using TorvoTix;

namespace WelnoDex.Structure
{
	public class FreeUpFileItem : System.ComponentModel.INotifyPropertyChanged
	{
		public PerformanceCounter CPUUsagePerformanceCounter;
		public PerformanceCounter MemoryUsagePerformaceCounter;
		public static int g_CheckedItems = 0;
		public string g_ProcessType = "";

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Equals 1048576 / 100, so dividing by it, rounding, then dividing by 100 gives megabytes
		/// with two decimals if the counter reads bytes; e.g. 52428800 gives 5000 after rounding,
		/// then 50.
		/// </summary>
		static readonly float MBsUnit = 10485.76f;
		public static string UnitString = "MB";


		float g_CPUUsages = 0.0f;
		float g_MemoryUsages = 0.0f;

		bool g_IsChecked = false;

		string g_ID;
		string g_FullFilePath;
		string g_Title;
		string g_ClosePath;
		ImageSource g_Icon;

		double g_IconSize = 16;

		public FreeUpFileItem(TorvoTix.ELVAVELReleaseFileListXmlHelper.ReleaseFileProcess ReleaseFileInfo)
		{
			ImageSource Icon = null;
			//set icon
			FileInfo fileInfo = new FileInfo(ReleaseFileInfo.IconPath);
			if (fileInfo.Exists)
			{
				Icon = new BitmapImage(new Uri(ReleaseFileInfo.IconPath, UriKind.Absolute));
			}

			//item title
			g_ProcessType = ReleaseFileInfo.ProcessType;
			// For release files and desktop processes the close path is the executable path
			// itself, while Metro items use the package family name instead.
			g_ClosePath = g_FullFilePath = ReleaseFileInfo.FullPath;
			g_Title = ReleaseFileInfo.Title;
			g_Icon = Icon;
			// Goes through the property, so PropertyChanged is raised, but nothing can be
			// subscribed yet during construction.
			IsChecked = true;

			// ID "0" marks a row with no live process, so the usage properties return
			// float.MinValue and the display strings show "---".
			g_ID = "0";
			// float.MinValue is the sentinel for "no reading".
			g_MemoryUsages = g_CPUUsages = float.MinValue;
		}

		public FreeUpFileItem(ref TelvoTro.ELVAVELFreeUpMemory.MetroProcessInformation metroProcessInformation, string GroupType, string ProcessType)
		{
			g_IconSize = 16;

			g_Title = metroProcessInformation.BaseInformation.WindowTitle;
			g_ID = metroProcessInformation.BaseInformation.ProcessID.ToString();
			g_FullFilePath = metroProcessInformation.BaseInformation.FileFullPath;
			g_ClosePath = metroProcessInformation.PackageFamilyName;
			g_ProcessType = ProcessType;

			//check title data
			if (string.IsNullOrEmpty(g_Title))
			{
				// Falls back to the server name when the process has no window title.
				g_Title = metroProcessInformation.ServerName;
			}

			//load appxmanifest file
			AppxManifestHelper appxxmlHelper = new AppxManifestHelper();
			if (appxxmlHelper.LoadMainfestFile(metroProcessInformation.BaseInformation.FileFullPath))
			{
				// FindAppInformation may overwrite the title through ref, and its return value
				// becomes the icon; if the manifest fails to load, the icon stays null.
				g_Icon = appxxmlHelper.FindAppInformation(metroProcessInformation.ServerName, ref g_Title);
			}
		}

		public FreeUpFileItem(ref TelvoTro.ELVAVELFreeUpMemory.DesktopProcessInformation desktopProcessInformation, string GroupType, string ProcessType)
		{
			g_ProcessType = ProcessType;

			g_ID = desktopProcessInformation.BaseInformation.ProcessID.ToString();
			g_Title = desktopProcessInformation.BaseInformation.WindowTitle;
			g_ClosePath = g_FullFilePath = desktopProcessInformation.BaseInformation.FileFullPath;

			//check title data
			if (string.IsNullOrEmpty(g_Title))
			{
				FileInfo fileInfo = new FileInfo(desktopProcessInformation.BaseInformation.FileFullPath);
				g_Title = fileInfo.Name;
			}
			// Prefers the tray icon handle; the executable's own icon is the fallback when there
			// is no handle or the conversion yields null.
			if (desktopProcessInformation.TrayItemInfo.hIcon != IntPtr.Zero)
			{
				g_Icon = GamingCenterHelper.ConvertToImageSource(desktopProcessInformation.TrayItemInfo.hIcon);
			}
			if (g_Icon == null)
			{
				g_Icon = GamingCenterHelper.RetrieveIconFromExecuteFile(desktopProcessInformation.BaseInformation.FileFullPath);
			}
		}

		public string ProcessType
		{
			get { return g_ProcessType; }
		}
		public string ClosePath
		{
			get { return g_ClosePath; }
		}
		public string Title
		{
			get { return g_Title; }
			set { g_Title = value; }
		}
		public string ID
		{
			get { return g_ID; }
		}
		public string Path
		{
			get { return g_FullFilePath; }
		}
		public double IconSize
		{
			get { return g_IconSize; }
			set { g_IconSize = value; }
		}

		/// <summary>
		/// Closes and disposes whichever counters were assigned, because nothing else in the class
		/// releases them.
		/// </summary>
		~FreeUpFileItem()
		{
			if (CPUUsagePerformanceCounter != null)
			{
				CPUUsagePerformanceCounter.Close();
				CPUUsagePerformanceCounter.Dispose();
			}
			if (MemoryUsagePerformaceCounter != null)
			{
				MemoryUsagePerformaceCounter.Close();
				MemoryUsagePerformaceCounter.Dispose();
			}
			CPUUsagePerformanceCounter = null;
			MemoryUsagePerformaceCounter = null;
		}

		//cpu
		public float CPUUsage
		{
			get
			{
				try
				{
					if (g_ID != "0" && CPUUsagePerformanceCounter != null)
					{
						// Divides by the core count to get a share of the whole machine, and keeps
						// one decimal; e.g. a reading of 100 on 3 cores gives 33.33, then 333
						// after scaling and rounding, then 33.3.
						g_CPUUsages = (float)(Math.Round((CPUUsagePerformanceCounter.NextValue() / Environment.ProcessorCount) * 10.00f) / 10.0f);
					}
					else
					{
						g_CPUUsages = float.MinValue;
					}
				}
				catch (Exception)
				{
					// Dropping the counter makes later reads return float.MinValue and the display
					// strings show "---"; only the failing call itself returns 0.
					CPUUsagePerformanceCounter = null;
					g_CPUUsages = 0.0f;
				}
				return g_CPUUsages;
			}
		}

		//memory
		public float MemoryUsage
		{
			get
			{
				try
				{
					if (g_ID != "0" && MemoryUsagePerformaceCounter != null)
					{
						g_MemoryUsages = (float)(Math.Round(MemoryUsagePerformaceCounter.NextValue() / MBsUnit) / 100.0f);
					}
					else
					{
						g_MemoryUsages = float.MinValue;
					}
				}
				catch (Exception)
				{
					MemoryUsagePerformaceCounter = null;
					g_MemoryUsages = 0.0f;
				}
				return g_MemoryUsages;
			}
		}
		public string NowCPUUsage
		{
			get
			{
				// Checks the same conditions as CPUUsage before calling it, so a missing counter
				// shows "---" instead of the sentinel value.
				if (g_ID == "0" || CPUUsagePerformanceCounter == null)
				{
					return "---";
				}
				else
				{
					return CPUUsage.ToString() + "%";
				}
			}
		}
		public string NowMemoryUsage
		{
			get
			{
				if (g_ID == "0" || MemoryUsagePerformaceCounter == null)
				{
					return "---";
				}
				else
				{
					return string.Format("{0} {1}", MemoryUsage, UnitString);
				}
			}
		}

		public bool IsChecked
		{
			get { return g_IsChecked; }
			set { g_IsChecked = value; NotifyPropertyChanged("IsChecked"); }
		}

		public ImageSource Icon
		{
			get { return g_Icon; }
		}
	}

}
