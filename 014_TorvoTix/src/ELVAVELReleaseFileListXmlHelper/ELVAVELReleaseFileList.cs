/*
 * Keeps a list of release-file entries in ReleaseProcessList.xml under DEFAULT_XML_BASE_PATH, plus
 * a root-level flag for a confirm dialog. InitialReleaseFileList passes that path to the base's
 * InitialXml. AddReleaseFile creates one child element per ReleaseFileProcess and writes five of
 * its fields as attributes. GetReleaseFileList walks the elements by moving the base's
 * SelectedElementIndex and copies those attributes back into structs. FileIndex only forms the
 * element name and is never read back.
 */
using System.IO;

namespace TorvoTix.ELVAVELReleaseFileListXmlHelper
{
    /// <summary>
    /// Use Save Release File initial setting
    /// </summary>
    public sealed class ELVAVELReleaseFileList : XmlHelper
    {
        public ELVAVELReleaseFileList()
        {
        }

        /// <summary>
        /// Get the save folder for the release file list.
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private string GetSaveFilePath(string FileName)
        {
            string SavePath = string.Empty;
            // Creates the base folder when it is absent. The returned path is always
            // DEFAULT_XML_BASE_PATH.
            if (Directory.Exists(DEFAULT_XML_BASE_PATH) == false)
            {
                Directory.CreateDirectory(DEFAULT_XML_BASE_PATH);
            }
            SavePath = DEFAULT_XML_BASE_PATH;
            return SavePath;
        }

        /// <summary>
        /// Initial release file list.
        /// </summary>
        /// <param name="IsAlwaysCreate"></param>
        /// <returns></returns>
        public bool InitialReleaseFileList(bool IsAlwaysCreate)
        {
            // The file name is joined with a backslash, giving a Windows-style path.
            // IsAlwaysCreate is passed straight through to InitialXml.
            return InitialXml(DEFAULT_XML_BASE_PATH + "\\ReleaseProcessList.xml", IsAlwaysCreate);
        }

        /// <summary>
        /// Whether a confirm dialog message is displayed.
        /// </summary>
        public bool DisplayConfirmDialogMessage
        {
            get
            {
                // On failure, bool.TryParse sets its out value to false, so the result is reset to
                // true afterwards. A missing, empty or unparsable value such as "yes" therefore
                // means true. "False" in any letter case gives false.
                bool result = true;
                string DisplayConfirmDialogMessage = GetRootAttributeValue("DisplayConfirmDialogMessage");
                if (!bool.TryParse(DisplayConfirmDialogMessage, out result))
                {
                    result = true;
                }
                return result;
            }
            // bool.ToString writes "True" or "False", which the getter's TryParse reads back.
            set { SetRootAttributeValue("DisplayConfirmDialogMessage", value.ToString()); }
        }

        /// <summary>
        /// Add release file
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public bool AddReleaseFile(ReleaseFileProcess fileInfo)
        {
            bool result = false;
            // The element name is GamingCenter_ followed by FileIndex; for example, index "3"
            // gives GamingCenter_3. The five attribute writes run only when AddElement returns a
            // non-negative value.
            string CurrentItemName = "GamingCenter_" + fileInfo.FileIndex;
            if (AddElement(CurrentItemName, true) >= 0)
            {
                SetAttributeValue("FilePath", fileInfo.FullPath);
                SetAttributeValue("IconPath", fileInfo.IconPath);
                SetAttributeValue("GroupType", fileInfo.GroupType);
                SetAttributeValue("ProcessType", fileInfo.ProcessType);
                SetAttributeValue("Title", fileInfo.Title);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Get release file list
        /// </summary>
        /// <param name="fileInfoList"></param>
        /// <returns></returns>
        public bool GetReleaseFileList(out ReleaseFileProcess[] fileInfoList)
        {
            bool result = false;
            // When Count is zero, the method returns false and the array stays null. Otherwise it
            // fills one struct per element, in index order.
            int count = this.Count;
            fileInfoList = null;
            if (count > 0)
            {
                fileInfoList = new ReleaseFileProcess[count];
                for (int i = 0; i < count; i++)
                {
                    // Sets SelectedElementIndex to i before reading that element's attributes.
                    // FileIndex is not filled in, so it stays null in every returned struct.
                    base.SelectedElementIndex = i;
                    fileInfoList[i] = new ReleaseFileProcess();
                    fileInfoList[i].FullPath = GetAttributeValue("FilePath");
                    fileInfoList[i].IconPath = GetAttributeValue("IconPath");
                    fileInfoList[i].ProcessType = GetAttributeValue("ProcessType");
                    fileInfoList[i].GroupType = GetAttributeValue("GroupType");
                    fileInfoList[i].Title = GetAttributeValue("Title");
                }
                result = true;
            }
            return result;
        }
    }
}
