using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace WelnoDex.Structure
{
	/// <summary>
	/// Reads a store app's AppxManifest.xml, found in the folder of the app's executable, for the
	/// display name and logo of one of its applications.
	/// </summary>
	public class AppxManifestHelper
	{
		XDocument g_Manifest;
		string g_PackageFolder;

		public bool LoadMainfestFile(string executeFilePath)
		{
			try
			{
				g_PackageFolder = Path.GetDirectoryName(executeFilePath);
				g_Manifest = XDocument.Load(Path.Combine(g_PackageFolder, "AppxManifest.xml"));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// serverName is the application's Id in the manifest (the first application when none
		/// matches). A plain DisplayName replaces title; an ms-resource name leaves it as it is.
		/// Returns the logo, or null when the manifest names none that exists.
		/// </summary>
		public ImageSource FindAppInformation(string serverName, ref string title)
		{
			var applications = g_Manifest.Descendants().Where(e => e.Name.LocalName == "Application");
			var application = applications.FirstOrDefault(e => (string)e.Attribute("Id") == serverName) ?? applications.FirstOrDefault();
			var visual = application?.Elements().FirstOrDefault(e => e.Name.LocalName == "VisualElements");
			if (visual == null)
				return null;

			string displayName = (string)visual.Attribute("DisplayName");
			if (!string.IsNullOrEmpty(displayName) && !displayName.StartsWith("ms-resource:"))
				title = displayName;

			string logo = (string)visual.Attribute("Square44x44Logo") ?? (string)visual.Attribute("Square30x30Logo") ?? (string)visual.Attribute("Logo");
			if (string.IsNullOrEmpty(logo))
				return null;

			// Packages often ship only scaled copies, e.g. Assets\Logo.scale-100.png for Assets\Logo.png.
			string logoPath = Path.Combine(g_PackageFolder, logo);
			string logoFolder = Path.GetDirectoryName(logoPath);
			if (!File.Exists(logoPath))
				logoPath = Directory.Exists(logoFolder)
					? Directory.GetFiles(logoFolder, Path.GetFileNameWithoutExtension(logoPath) + ".*" + Path.GetExtension(logoPath)).FirstOrDefault()
					: null;
			return logoPath == null ? null : new BitmapImage(new Uri(logoPath));
		}
	}
}
