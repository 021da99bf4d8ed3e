/*
 * Holds one release-file entry. FileIndex names the XML element, and the other five fields become
 * its attributes.
 */
namespace TorvoTix.ELVAVELReleaseFileListXmlHelper
{
    public struct ReleaseFileProcess
    {
        public string FileIndex;
        public string FullPath;
        public string IconPath;
        public string GroupType;
        public string ProcessType;
        public string Title;
    };
}
