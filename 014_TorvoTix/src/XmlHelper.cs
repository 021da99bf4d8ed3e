/*
 * Keeps one XML document in memory whose root element is always named BRIVERIA_ROG_GAMING_CENTER,
 * built empty, parsed from a byte array, or loaded from a file under the common application data
 * folder. When loading fails or finds no such root, a fresh empty root takes its place and
 * Isinitialization reports false. Callers pick a current element with the Select methods, which
 * set the shared g_SelectedElement, and then read or write its attributes. The result is written
 * with FlushXml or SaveToFile, or returned as UTF-8 bytes that the byte-array constructor can
 * parse again.
 */
using System;
using System.IO;
using System.Xml;

namespace TorvoTix
{
    public class XmlHelper
    {
        /// <summary>
        /// Target for the parameterless FlushXml; set only by the file-name constructor and
        /// InitialXml, so a helper built empty or from bytes has no default save path.
        /// </summary>
        private string Xmlfilepath;
        private XmlDocument LoadDoc;
        /// <summary>
        /// Read each time the file-name constructor runs, so changing this static field redirects
        /// every helper built after the change.
        /// </summary>
        public static string DEFAULT_XML_BASE_PATH = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BRIVERIA\\ValraRen";

        // <BRIVERIA_ROG_GAMING_CENTER>.
        private XmlNode rootNode;

        // 目前選擇之Xml Element.
        private XmlElement g_SelectedElement;

        // 紀錄是否初始化成功。
        private bool g_Isinitialization;

        /// <summary>
        /// Number of direct children of the root, or -1 when there is no root, for example after
        /// InitialXml fails without AlwaysCreate.
        /// </summary>
        public int Count
        {
            get
            {
                if (rootNode != null)
                    return rootNode.ChildNodes.Count;
                return -1;
            }
        }

        private int g_SelectedIndex = -1;
        /// <summary>
        /// Only this setter changes g_SelectedIndex; the Select methods move g_SelectedElement
        /// without updating it.
        /// </summary>
        public int SelectedElementIndex
        {
            get { return g_SelectedIndex; }
            set
            {
                // A value not below the child count is ignored and keeps the old selection; the
                // child at that index must be an element, or the cast throws InvalidCastException.
                if ((rootNode != null) && (rootNode.ChildNodes.Count > value))
                {
                    g_SelectedElement = (XmlElement)rootNode.ChildNodes[value];
                    g_SelectedIndex = value;
                }
            }
        }

        public XmlHelper()
        {
            try
            {
                LoadDoc = new XmlDocument();
                rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                LoadDoc.AppendChild(rootNode);
            }
            catch (Exception)
            {
                rootNode = null;
            }
            finally
            {
                // The flag records whether the try block built the root; the finally block then
                // makes sure a root exists either way.
                g_Isinitialization = rootNode != null;
                if (!g_Isinitialization)
                {
                    rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                    LoadDoc.AppendChild(rootNode);
                }
            }
        }

        public bool Isinitialization
        {
            get
            {
                return g_Isinitialization;
            }
        }

        public XmlHelper(byte[] xmlBytes)
        {
            try
            {
                LoadDoc = new XmlDocument();
                // A null array makes the MemoryStream constructor throw, which the catch turns
                // into an empty document.
                LoadDoc.Load(new MemoryStream(xmlBytes));
                // Matches only when the document element has the expected name; any other root
                // leaves rootNode null.
                rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
            }
            catch (Exception)
            {
                rootNode = null;
            }
            finally
            {
                g_Isinitialization = rootNode != null;
                if (!g_Isinitialization)
                {
                    // Clears whatever was parsed so the replacement root becomes the document
                    // element.
                    LoadDoc.RemoveAll();
                    rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                    LoadDoc.AppendChild(rootNode);
                }
            }
        }

        public XmlHelper(string FileName)
        {
            try
            {
                if (!Directory.Exists(DEFAULT_XML_BASE_PATH))
                    Directory.CreateDirectory(DEFAULT_XML_BASE_PATH);

                LoadDoc = new XmlDocument();
                // Set before the existence check, so a missing file still gives FlushXml() a path
                // and the first save creates it.
                Xmlfilepath = DEFAULT_XML_BASE_PATH + "\\" + FileName;

                if (File.Exists(Xmlfilepath))
                {
                    LoadDoc.Load(Xmlfilepath);
                    rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                }
            }
            catch (Exception)
            {
                rootNode = null;
            }
            finally
            {
                g_Isinitialization = rootNode != null;
                if (rootNode == null)
                {
                    // LoadDoc is still null here when creating the directory threw before the
                    // document was constructed.
                    if (LoadDoc == null)
                        LoadDoc = new XmlDocument();
                    LoadDoc.RemoveAll();
                    rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                    LoadDoc.AppendChild(rootNode);
                }
            }
        }

        /// <summary>
        /// Discards the current document and selection target, then loads filePath; returns true
        /// when the file parses, whether or not it holds the expected root, or when AlwaysCreate
        /// starts a fresh one.
        /// </summary>
        public bool InitialXml(string filePath, bool AlwaysCreate)
        {
            bool LoadResult = false;
            LoadDoc = null;
            rootNode = null;
            try
            {
                if (File.Exists(filePath))
                {
                    LoadDoc = new XmlDocument();
                    LoadDoc.Load(filePath);
                    rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                    LoadResult = true;
                    Xmlfilepath = filePath;
                }
            }
            catch (Exception)
            {
                rootNode = null;
                LoadDoc = null;
            }
            finally
            {
                if (rootNode == null)
                {
                    // With AlwaysCreate, a missing file, a parse failure or a wrong root all give
                    // a new empty document that will be saved to filePath; without it the helper
                    // is left with no document and no root.
                    if (AlwaysCreate && !string.IsNullOrEmpty(filePath))
                    {
                        LoadDoc = new XmlDocument();
                        rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                        LoadDoc.AppendChild(rootNode);
                        LoadResult = true;
                        Xmlfilepath = filePath;
                    }
                }
            }
            return LoadResult;
        }

        /// <summary>
        /// 選擇一個Element，並設定為g_SelectedElement。
        /// </summary>
        /// <param name="NodeName">欄位名稱</param>
        /// <returns>選擇元素之索引直</returns>
        protected int SelectElement(string NodeName)
        {
            int SelectedIndex = -1;
            if (rootNode != null)
            {
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    // Compares the node name of direct children only, and the first match wins
                    // when names repeat.
                    if (rootNode.ChildNodes[i].Name == NodeName)
                    {
                        g_SelectedElement = (XmlElement)rootNode.ChildNodes[i];
                        SelectedIndex = i;
                        break;
                    }
                }
                // Not finding the name appends it, so this overload never returns -1 while a root
                // exists. Example: with children A and B, SelectElement("C") appends C and returns
                // 2.
                if (SelectedIndex == -1)
                    SelectedIndex = AddElement(NodeName, true);
            }
            return SelectedIndex;
        }

        /// <summary>
        /// 於root底下增加一個Element。
        /// </summary>
        /// <param name="NodeName">欄位名稱</param>
        /// <param name="IsSelectElement">是否需要設定為g_SelectedElement</param>
        /// <returns>回傳新增之element之索引值</returns>
        public int AddElement(string NodeName, bool IsSelectElement)
        {
            // Names are not checked for duplicates; each call appends another child.
            int ChildIndex = -1;
            if (rootNode != null)
            {
                XmlElement NewElement = LoadDoc.CreateElement(NodeName);
                rootNode.AppendChild(NewElement);
                // The new node is appended last, so its index is always the last position.
                ChildIndex = rootNode.ChildNodes.Count - 1;
                if (IsSelectElement)
                    g_SelectedElement = NewElement;
            }
            return ChildIndex;
        }

        /// <summary>
        /// 提供Get g_SelectedElement裡面屬性。
        /// </summary>
        /// <param name="AttributeName">要取Element的屬性名稱</param>
        /// <returns>回傳屬性名稱的值</returns>
        protected string GetAttributeValue(string AttributeName)
        {
            // GetAttribute also yields an empty string for a missing attribute, so callers cannot
            // tell missing from empty.
            string AttributeValue = string.Empty;
            if (g_SelectedElement != null)
                AttributeValue = g_SelectedElement.GetAttribute(AttributeName);
            return AttributeValue;
        }

        /// <summary>
        /// 設定g_SelectedElement裡面屬性值
        /// </summary>
        /// <param name="AttributeName">要設定Element的屬性取代名稱</param>
        /// <param name="AttributeValue">要設定Element的屬性值</param>
        protected void SetAttributeValue(string AttributeName, string AttributeValue)
        {
            if (g_SelectedElement != null)
                g_SelectedElement.SetAttribute(AttributeName, AttributeValue);
        }

        /// <summary>
        /// 取得<BRIVERIA_ROG_GAMING_CENTER>的屬性值
        /// </summary>
        /// <param name="AttributeName">屬性名稱</param>
        /// <returns>屬性值</returns>
        public string GetRootAttributeValue(string AttributeName)
        {
            string AttributeValue = string.Empty;
            XmlElement tmpElement = null;

            if (rootNode != null)
                tmpElement = rootNode as XmlElement;

            if (tmpElement != null)
                AttributeValue = tmpElement.GetAttribute(AttributeName);
            return AttributeValue;
        }

        /// <summary>
        /// 設定<BRIVERIA_ROG_GAMING_CENTER>的屬性值
        /// </summary>
        /// <param name="AttributeName">屬性名稱</param>
        /// <param name="AttributeValue">屬性值</param>
        public void SetRootAttributeValue(string AttributeName, string AttributeValue)
        {
            XmlElement tmpElement = null;

            if (rootNode != null)
                tmpElement = rootNode as XmlElement;

            if (tmpElement != null)
                tmpElement.SetAttribute(AttributeName, AttributeValue);
        }

        /// <summary>
        /// 選擇一個Element，並設定為g_SelectedElement，若找不到則在root底下增加。
        /// </summary>
        /// <param name="NodeName">欄位名稱</param>
        /// <param name="IsCreate">找不到時是否需要建立</param>
        /// <returns>回傳是否選取成功</returns>
        public bool SelectElementWithCreate(string NodeName, bool IsCreate)
        {
            bool IsSelect = false;
            // NodeName is treated as an XPath relative to the root, so "A/B" finds B under A.
            XmlNode tmpNode = rootNode.SelectSingleNode(NodeName);
            if (tmpNode != null)
            {
                g_SelectedElement = (XmlElement)tmpNode;
                IsSelect = true;
            }
            else
            {
                if (IsCreate)
                {
                    // Creation walks the path one segment at a time, reusing an existing child and
                    // creating only what is missing. Example: with Display present but no Color
                    // beneath it, "Display/Color" reuses Display, appends Color under it and
                    // selects Color.
                    string[] ElementList = NodeName.Split(new char[] { '/' });
                    XmlElement tmpRootNode = (XmlElement)rootNode;
                    if (ElementList != null && ElementList.Length > 0)
                    {
                        for (int i = 0; i < ElementList.Length; i++)
                        {
                            XmlElement tmpElement = (XmlElement)tmpRootNode.SelectSingleNode(ElementList[i]);
                            if (tmpElement == null)
                            {
                                tmpElement = LoadDoc.CreateElement(ElementList[i]);
                                tmpRootNode.AppendChild(tmpElement);
                            }
                            tmpRootNode = tmpElement;
                        }
                        g_SelectedElement = tmpRootNode;
                        IsSelect = true;
                    }
                }
            }
            return IsSelect;
        }

        /// <summary>
        /// 選擇一個Element，並設定為g_SelectedElement。
        /// </summary>
        /// <param name="NodeName">欄位名稱</param>
        /// <param name="IsCreate">找不到時是否需要建立</param>
        /// <returns>選擇元素之索引直</returns>
        protected int SelectElement(string NodeName, bool IsCreate)
        {
            int SelectedIndex = -1;
            if (rootNode != null)
            {
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    if (rootNode.ChildNodes[i].Name == NodeName)
                    {
                        g_SelectedElement = (XmlElement)rootNode.ChildNodes[i];
                        SelectedIndex = i;
                        break;
                    }
                }
                // Same search as the one-argument overload, but a miss returns -1 and adds nothing
                // unless IsCreate is set.
                if (SelectedIndex == -1 & IsCreate)
                    SelectedIndex = AddElement(NodeName, true);
            }
            return SelectedIndex;
        }

        /// <summary>
        /// 選擇一個Element的子Element，並設定為g_SelectedElement。
        /// </summary>
        /// <param name="SubName">子欄位之名稱</param>
        /// <param name="IsCreate">找不到時是否需要建立</param>
        /// <returns>選擇元素之索引直</returns>
        protected int SelectSubElement(string SubName, bool IsCreate)
        {
            int SelectedIndex = -1;
            // The search starts from the current selection, so repeated calls descend one level
            // each.
            if (g_SelectedElement != null)
            {
                for (int i = 0; i < g_SelectedElement.ChildNodes.Count; i++)
                {
                    if (g_SelectedElement.ChildNodes[i].Name == SubName)
                    {
                        // Descends into the match, so the returned index is its position within
                        // the previous selection's children.
                        g_SelectedElement = (XmlElement)g_SelectedElement.ChildNodes[i];
                        SelectedIndex = i;
                        break;
                    }
                }
                if (SelectedIndex == -1 & IsCreate)
                {
                    XmlElement NewElement = LoadDoc.CreateElement(SubName);
                    g_SelectedElement.AppendChild(NewElement);
                    // Index of the new child within its parent, which is the last position because
                    // it was just appended.
                    SelectedIndex = g_SelectedElement.ChildNodes.Count - 1;
                    g_SelectedElement = NewElement;
                }
            }
            return SelectedIndex;
        }

        /// <summary>
        /// 將文件儲存。
        /// </summary>
        public void FlushXml(string xmlpath)
        {
            // Writes to the given path without changing Xmlfilepath, so a later FlushXml() still
            // targets the original file.
            if (LoadDoc != null && !string.IsNullOrEmpty(xmlpath))
            {
                LoadDoc.Save(xmlpath);
            }
        }

        public void FlushXml()
        {
            if (LoadDoc != null && !string.IsNullOrEmpty(Xmlfilepath))
            {
                LoadDoc.Save(Xmlfilepath);
            }
        }

        /// <summary>
        /// 清除所有之Xml element。
        /// </summary>
        public void RemoveAll()
        {
            if (LoadDoc != null)
            {
                // Clears the whole document, including any declaration, before putting back an
                // empty root.
                LoadDoc.RemoveAll();
                rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                LoadDoc.AppendChild(rootNode);
            }
        }

        /// <summary>
        /// 將文件關閉。
        /// </summary>
        public void Close()
        {
            // Only the document reference is dropped; afterwards FlushXml, RemoveAll and
            // SaveToFile do nothing with it and GetBytes returns null.
            LoadDoc = null;
        }

        /// <summary>
        /// 將文件轉成ByteArray。
        /// </summary>
        /// <returns>ByteArray</returns>
        public byte[] GetBytes()
        {
            if (LoadDoc != null)
                return System.Text.Encoding.UTF8.GetBytes(LoadDoc.OuterXml);

            return null;
        }

        /// <summary>
        /// 將文件儲存於指定的位置。 The document is written beside the old file first, so a
        /// failed write keeps the old file and returns false.
        /// </summary>
        /// <param name="path"></param>
        public bool SaveToFile(string path)
        {
            try
            {
                if (LoadDoc != null)
                    LoadDoc.Save(path + ".new");

                // File.Move does not overwrite an existing target, so the old file is deleted
                // before the rename.
                if (File.Exists(path))
                    File.Delete(path);

                if (LoadDoc != null)
                    File.Move(path + ".new", path);
                return true;
            }
            catch (Exception) { }
            // Any exception from the save, delete or rename ends here and is reported only as
            // false.
            return false;
        }
    }
}
