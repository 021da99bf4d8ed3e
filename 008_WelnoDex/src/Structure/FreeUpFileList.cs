/*
 * Represents one row of a grouped list, either a group header built from a title and group type or
 * an entry built from a release-file record. Header rows are drawn in the red header brush and
 * report an icon size of zero, while entry rows use the white brush and the stored size. Both
 * kinds carry ID "0".
 */
using System.Collections.Generic;
using System.Windows.Media;
using TelvoTro.ELVAVELFreeUpMemory;
using TorvoTix;

namespace WelnoDex.Structure
{
	public class FreeUpFileList : System.ComponentModel.INotifyPropertyChanged
	{
		//List item color
		public static readonly Brush HeaderColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f50017"));
		/// <summary>
		/// The brushes are static, so every row shares the same two instances.
		/// </summary>
		public static readonly Brush ItemsColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));


		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		bool g_IsHeaderItem = false;

		public string g_ProcessType = "";
		string g_ID;
		string g_FullFilePath;
		string g_Title;
		string g_ClosePath;
		double g_IconSize;
		string g_GroupType;

		public FreeUpFileList(string Title, string GroupType){
			g_Title = Title;
			g_GroupType = GroupType;
			g_IsHeaderItem = true;
			// Headers leave the path, close path and process type unset, so they read null or
			// empty.
			g_ID = "0";
		}

		public FreeUpFileList(TorvoTix.ELVAVELReleaseFileListXmlHelper.ReleaseFileProcess ReleaseFileInfo)
		{
			g_ProcessType = ReleaseFileInfo.ProcessType;
			g_ClosePath = g_FullFilePath = ReleaseFileInfo.FullPath;
			g_GroupType = ReleaseFileInfo.GroupType;
			//item title
			g_Title = ReleaseFileInfo.Title;
			g_ID = "0";
			g_IsHeaderItem = false;
		}

		~FreeUpFileList()
		{

		}

		public bool IsHeaderItem
		{
			get { return g_IsHeaderItem; }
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
			get {
				if (g_IsHeaderItem)
				{
					// Headers always report 0 so that no icon space is reserved, whatever size was
					// set.
					return 0f;
				}
				return g_IconSize; 
			 }
			set { g_IconSize = value; NotifyPropertyChanged("IconSize"); }
		}
		public string GroupType
		{
			get { return g_GroupType; }
		}

		public Brush DisplayForegrund
		{
			get
			{
				if (g_IsHeaderItem)
				{
					return HeaderColor;
				}
				else
				{
					return ItemsColor;
				}
			}
		}
	}
}
