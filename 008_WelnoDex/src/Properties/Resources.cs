using System.Drawing;

namespace WelnoDex.Properties
{
    /// <summary>
    /// The "connecting" animations ROGGIFControl plays, read from the GIFs embedded beside this
    /// file (blank placeholders stand in for the artwork).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Connecting_HD
        {
            get { return Load("Connecting_HD.gif"); }
        }

        internal static Bitmap Connecting_4K
        {
            get { return Load("Connecting_4K.gif"); }
        }

        // The Bitmap keeps reading its stream while it animates, so the stream stays open.
        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("WelnoDex.Properties." + name));
        }
    }
}
