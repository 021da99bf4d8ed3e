/*
 * Loads, edits and writes an XML file of per-CPU overclocking settings named
 * ROGTurboGear_<model>.xml, optionally passing it through TrippleDESDocumentEncryption built with
 * the notebook model name. The tree runs from the root element to one element per CPU type, then
 * to mode or limit-section elements whose attributes hold the values. Two cursor fields carry the
 * navigation. A CPU element is chosen first through CPUModelIsMatch, SelectedCPUType or
 * GetCPUMode, then a mode or section node, and only then do the value properties read or write
 * anything. The model name lives in a static field that every instance shares and several
 * constructors overwrite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;

namespace TorvoTix
{
    /// <summary>
    /// Most accessors do nothing or return a default when the cursor they depend on is null. A
    /// skipped selection step therefore shows up as empty values rather than as an exception.
    /// </summary>
    public class ROGTurboGearConfiguration
    {
        /// <summary>
        /// Full path of the file this instance reads or writes. Some constructors clear it to null
        /// after a failed load, and both save methods build their target from it.
        /// </summary>
        protected string Xmlfilepath;
        /// <summary>
        /// The in-memory document. Null means nothing was loaded or created, which IsLoadCompleted
        /// reports as false.
        /// </summary>
        protected XmlDocument LoadDoc;
        /// <summary>
        /// The BRIVERIA_ROG_GAMING_CENTER element. Its children are the per-CPU-type elements that
        /// the selection methods search and extend.
        /// </summary>
        protected XmlNode rootNode = null;
        /// <summary>
        /// Cursor on the chosen CPU-type element. CPU-level attributes such as XMPFrequency,
        /// OverClockType and SupportOverClockMode are read from it, and mode and limit-section
        /// elements are created under it.
        /// </summary>
        protected XmlElement g_SelectedElement = null;
        /// <summary>
        /// Set only by SelectedCPUManualLimitSection. The BCLK_ children under it are what both
        /// SetCPUManualLimitItems overloads pick from.
        /// </summary>
        private XmlElement g_CPUManualListNode = null;
        /// <summary>
        /// Cursor on the element whose attributes the value properties, SetAttribute and
        /// GetAttribute touch. It can point at a mode element, a BCLK_ entry, or the GPU or fan
        /// limit section, whichever selection method ran last.
        /// </summary>
        protected XmlElement g_OverClockModeNode = null;

        /// <summary>
        /// Base folder under the common application data directory. The default-path constructors
        /// append \Data to it, and ConfigurationIsExist checks the same layout.
        /// </summary>
        public static string DEFAULT_XML_BASE_PATH = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\BRIVERIA\\ValraRen";
        /// <summary>
        /// Static, so every instance and ConfigurationIsExist share one model name and overwrite
        /// it. Constructing a second object can change the value the first one later hands to
        /// LoadDecryptFile.
        /// </summary>
        private static string g_NBModel = string.Empty;
        private static string g_CPUModel = string.Empty;
        /// <summary>
        /// Reads the processor name from the first CentralProcessor registry key in the 64-bit view
        /// of HKEY_LOCAL_MACHINE. Any exception, such as denied access, is swallowed and yields an
        /// empty string.
        /// </summary>
        private static string GetCPUTType()
        {
            string CPUName = string.Empty;
            try
            {
                // RegistryView.Registry64 makes a 32-bit process read the same 64-bit hive that
                // the operating system writes on a 64-bit system.
                Microsoft.Win32.RegistryKey RegistryRoot = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                if (RegistryRoot != null)
                {
                    Microsoft.Win32.RegistryKey subkey = RegistryRoot.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", false);
                    if (subkey != null)
                    {
                        // The empty-string default makes a missing value come back as "" rather
                        // than null. CPUModelIsMatch then finds no match instead of failing.
                        object value = subkey.GetValue("ProcessorNameString", string.Empty);
                        if (value != null)
                            CPUName = value.ToString();
                        subkey.Close();
                    }
                    RegistryRoot.Close();
                }
            }
            catch (Exception)
            {

            }

            return CPUName;
        }

        /// <summary>
        /// Get NB Model name by registry key.
        /// </summary>
        /// <returns></returns>
        private static string GetModelName()
        {
            // Same pattern as GetCPUTType but reads BaseBoardProduct from the BIOS key. The result
            // becomes the {1} part of ROGTurboGear_{1}.xml, so an empty result gives the file name
            // "ROGTurboGear_.xml".
            string ModelName = string.Empty;
            try
            {
                Microsoft.Win32.RegistryKey RegistryRoot = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                if (RegistryRoot != null)
                {
                    Microsoft.Win32.RegistryKey subkey = RegistryRoot.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS", false);
                    if (subkey != null)
                    {
                        object value = subkey.GetValue("BaseBoardProduct", string.Empty);
                        if (value != null)
                            ModelName = value.ToString();
                        subkey.Close();
                    }
                    RegistryRoot.Close();
                }
            }
            catch (Exception)
            {

            }

            return ModelName;
        }
        /// <summary>
        /// Fixed en-US culture, so decimal attributes are written and parsed with a dot separator
        /// regardless of the machine locale: 1.5 is stored as "1.5", not "1,5".
        /// </summary>
        private CultureInfo g_EnglishCulture = new CultureInfo("en-US");
        /// <summary>
        /// The index is the mode number SelectedOverClockMode takes. Entry 0 is rejected there, so
        /// only the other four strings ever become element names.
        /// </summary>
        private string[] OverClocModeList = { "Unknow", "Standard", "Optimum", "Exterme", "Manual" };
        /// <summary>
        /// Element names of the three limit sections created on demand under the selected CPU
        /// element.
        /// </summary>
        private string CPUManualLimitItems = "CPUManualLimitItems";
        private string GPUManualLimitItems = "GPUManualLimitItems";
        private string FanOffsetLimitItems = "FanOffsetLimitItems";
        /// <summary>
        /// Opens a file given directly and cuts the model name out of the file name. For
        /// "ROGTurboGear_ABC1234.xml" the name has 24 characters, the prefix sits at index 0 and
        /// the first dot at index 20, so Substring(13, 7) gives "ABC1234". Names of 20 characters
        /// or fewer, or without the prefix, are skipped and leave everything null.
        /// </summary>
        public ROGTurboGearConfiguration(string path)
        {
            try
            {
                FileInfo Info = new FileInfo(path);
                if (Info.Name.Length > 20 && Info.Name.IndexOf("ROGTurboGear_") == 0)
                {
                    int Index = Info.Name.IndexOf(".");
                    // Goes through the NBModelName setter, so it writes the shared static model
                    // name that the decrypt tool below receives.
                    this.NBModelName = Info.Name.Substring(13, Index - 13);
                    Xmlfilepath = path;
                    XmlDocument document = new XmlDocument();
                    // Load parses the file as ordinary XML before decryption. A file that is not
                    // well-formed throws and lands in the catch below.
                    document.Load(Xmlfilepath);
                    TrippleDESDocumentEncryption DecryptTool = new TrippleDESDocumentEncryption(document, g_NBModel);
                    // The document is kept only when DecryptAll reports success. Otherwise LoadDoc
                    // and rootNode stay null while Xmlfilepath keeps the path.
                    if (DecryptTool.DecryptAll())
                    {
                        DecryptTool.Clear();
                        LoadDoc = document;
                        rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                    }
                }
            }
            catch (Exception)
            {
                // Any load or decrypt exception returns the instance to the not-loaded state. The
                // static model name set above is not restored.
                LoadDoc = null;
                rootNode = null;
                Xmlfilepath = null;
            }
        }
        /// <summary>
        /// Starts a new empty configuration instead of reading one. It makes the Data subfolder if
        /// needed, builds the target path from the given model name and creates a bare root
        /// element. The shared static model name is not touched here.
        /// </summary>
        public ROGTurboGearConfiguration(string path, string ModelName)
        {
            try
            {
                string XmlFolder = path + "\\Data";
                DirectoryInfo Info = new DirectoryInfo(XmlFolder);
                if (!Info.Exists)
                {
                    Info.Create();
                }
                // Example: path "C:\Cfg" and model "ABC1234" give
                // C:\Cfg\Data\ROGTurboGear_ABC1234.xml. A file already at that path is not read.
                Xmlfilepath = string.Format("{0}\\ROGTurboGear_{1}.xml", XmlFolder, ModelName);
                LoadDoc = new XmlDocument();
                rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                // The root is appended at once, so XPath lookups such as SelectedCPUType's
                // "BRIVERIA_ROG_GAMING_CENTER/..." find elements added under it.
                LoadDoc.AppendChild(rootNode);
            }
            catch (Exception)
            {
                rootNode = null;
                LoadDoc = null;
            }
        }
        /// <summary>
        /// Create an instance of Xml Configure object. Default access %programdata%\ASUS\ValraRen\Data\ROGTurboGear_"ModelName".xml.
        /// The system will use default Xml path and call GetModelName function to get NB model name.
        /// </summary>
        /// <param name="IsEncryptFile">[in] If true, load a encrypt file, false load the file not be encryptted.</param>
        public ROGTurboGearConfiguration(bool IsEncryptFile)
        {
            try
            {
                // Uses the default base folder plus \Data, creating the folder when absent, before
                // looking for the model's file.
                string XmlFolder = DEFAULT_XML_BASE_PATH + "\\Data";
                if (!Directory.Exists(XmlFolder))
                {
                    Directory.CreateDirectory(XmlFolder);
                }
                // The model name comes from the registry and is stored in the shared static field
                // before the path is built. The file name and the decrypt tool therefore use the
                // same value.
                g_NBModel = GetModelName();
                Xmlfilepath = string.Format("{0}\\ROGTurboGear_{1}.xml", XmlFolder, g_NBModel);
                // A missing file counts as not loaded: document, root and the shared model name
                // all become null, while Xmlfilepath still holds the path that was looked for.
                if (File.Exists(Xmlfilepath))
                {
                    // With encryption, LoadDoc is assigned only after DecryptAll succeeds. The
                    // plain branch loads the file directly and takes its root as it is.
                    if (IsEncryptFile)
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(Xmlfilepath);
                        TrippleDESDocumentEncryption DecryptTool = new TrippleDESDocumentEncryption(document, g_NBModel);
                        if (DecryptTool.DecryptAll())
                        {
                            DecryptTool.Clear();
                            LoadDoc = document;
                            rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                        }
                    }
                    else
                    {
                        LoadDoc = new XmlDocument();
                        LoadDoc.Load(Xmlfilepath);
                        rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                    }
                }
                else
                {
                    rootNode = null;
                    LoadDoc = null;
                    g_NBModel = null;
                }
            }
            catch (Exception)
            {
                // A load or parse exception also clears the model name. LoadDecryptFile then
                // returns false until a model name is set again.
                rootNode = null;
                LoadDoc = null;
                g_NBModel = null;
            }
        }
        /// <summary>
        /// Create an instance of Xml Configure object. The system will call GetModelName function to get NB model name.
        /// </summary>
        /// <param name="LibPath">[in] The path of configure xml file</param>
        /// <param name="IsEncryptFile">[in] If true, load a encrypt file, false load the file not be encryptted.</param>
        public ROGTurboGearConfiguration(string LibPath, bool IsEncryptFile)
        {
            try
            {
                // Cleared first so an empty LibPath returns with no path, document or root.
                // LibPath is used as the folder itself, with no \Data appended as in the
                // default-path constructors.
                Xmlfilepath = null;
                if (string.IsNullOrEmpty(LibPath))
                {
                    return;
                }
                DirectoryInfo Info = new DirectoryInfo(LibPath);
                if (!Info.Exists)
                {
                    Info.Create();
                }
                // The registry model name replaces the shared static value before either branch
                // builds ROGTurboGear_{model}.xml inside LibPath.
                g_NBModel = GetModelName();
                // With IsEncryptFile false the file is read as plain, unencrypted XML.
                if (IsEncryptFile)
                {
                    Xmlfilepath = string.Format("{0}\\ROGTurboGear_{1}.xml", LibPath, g_NBModel);
                    if (File.Exists(Xmlfilepath))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(Xmlfilepath);
                        TrippleDESDocumentEncryption DecryptTool = new TrippleDESDocumentEncryption(document, g_NBModel);
                        if (DecryptTool.DecryptAll())
                        {
                            DecryptTool.Clear();
                            LoadDoc = document;
                            rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                        }
                    }
                    // In the encrypted branch the path is dropped when the file is absent or did
                    // not decrypt, so LoadXMLFilePath returns null. The plain branch keeps the
                    // path even when the file is missing.
                    if (rootNode == null)
                    {
                        Xmlfilepath = null;
                    }
                }
                else
                {
                    Xmlfilepath = string.Format("{0}\\ROGTurboGear_{1}.xml", LibPath, g_NBModel);
                    if (File.Exists(Xmlfilepath))
                    {
                        LoadDoc = new XmlDocument();
                        LoadDoc.Load(Xmlfilepath);
                        // SelectSingleNode returns null when the document's root has another name.
                        // That leaves a loaded document that IsLoadCompleted still reports as not
                        // loaded.
                        rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                    }
                }
            }
            catch (Exception)
            {
                // Unlike the other catch blocks, this one keeps Xmlfilepath and the shared model
                // name after an exception.
                rootNode = null;
                LoadDoc = null;
            }
        }
        /// <summary>
        /// Create an instance of Xml Configure object. Default access %programdata%\ASUS\ValraRen\Data\ROGTurboGear_"ModelName".xml.
        /// The system will use default Xml path and call GetModelName function to get NB model name and will load a file not be encryptted.
        /// The system will load a file not be encryptted.
        /// </summary>
        public ROGTurboGearConfiguration()
        {
            try
            {
                string XmlFolder = DEFAULT_XML_BASE_PATH + "\\Data";
                if (!Directory.Exists(XmlFolder))
                {
                    Directory.CreateDirectory(XmlFolder);
                }
                // Reads the file as plain XML from the default Data folder. GetModelName is called
                // directly and not stored in the shared static model name.
                Xmlfilepath = string.Format("{0}\\ROGTurboGear_{1}.xml", XmlFolder, GetModelName());
                LoadDoc = new XmlDocument();
                LoadDoc.Load(Xmlfilepath);
                rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
            }
            catch (Exception)
            {
                // When Load throws after LoadDoc was created, for example for a missing file, the
                // instance falls back to an empty document with a fresh root. IsLoadCompleted then
                // reports true even though nothing was read.
                rootNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                LoadDoc.AppendChild(rootNode);
            }
        }
        /// <summary>
        /// Encrypt the loaded configuration with the current NB model name and save it to the configuration file path.
        /// </summary>
        /// <param name="XmlPath">[in] configuration file path; must not be empty.</param>
        public bool LoadDecryptFile(string XmlPath)
        {
            // Runs EncryptAll over the in-memory document and, when that reports success, saves it
            // to XmlPath.
            bool IsSuccessful = false;

            // Both the target path and the shared model name must be non-empty. Otherwise nothing
            // is encrypted or saved and false comes back.
            if (!string.IsNullOrEmpty(XmlPath) && !string.IsNullOrEmpty(g_NBModel))
            {
                TrippleDESDocumentEncryption Encryption = new TrippleDESDocumentEncryption(LoadDoc, g_NBModel);
                if (Encryption.EncryptAll())
                {
                    // Clear runs only after Save returns. An exception from Save reaches the
                    // caller because this method has no try block.
                    LoadDoc.Save(XmlPath);
                    Encryption.Clear();
                }
                // The result only reflects the two non-empty checks. It is true even when
                // EncryptAll reports failure and nothing is written.
                IsSuccessful = true;
            }
            return IsSuccessful;
        }
        /// <summary>
        /// Judge configure is exist.
        /// </summary>
        /// <returns></returns>
        public static bool ConfigurationIsExist()
        {
            // As a side effect this refreshes the shared static model name from the registry,
            // changing NBModelName for every existing instance. It returns false when the registry
            // yields no model name.
            if (!string.IsNullOrEmpty(DEFAULT_XML_BASE_PATH))
            {
                g_NBModel = GetModelName();
                if (!string.IsNullOrEmpty(g_NBModel))
                {
                    // Same layout the default-path constructors build: base path, \Data, then
                    // ROGTurboGear_{model}.xml.
                    return File.Exists(string.Format("{0}\\Data\\ROGTurboGear_{1}.xml", DEFAULT_XML_BASE_PATH, g_NBModel));
                }
            }

            return false;
        }
        /// <summary>
        /// Configuration file path.
        /// </summary>
        public string LoadXMLFilePath
        {
            // Returns whatever the constructor left. It can be null after failed or cleared loads,
            // and it is what SaveConfigurateFile and SaveConfigureFileWithEncrypt write to.
            get { return Xmlfilepath; }
        }

        /// <summary>
        /// NB model name.
        /// </summary>
        public string NBModelName
        {
            set
            {
                // The backing field is static, so setting this on one instance changes it for all
                // instances and for the next LoadDecryptFile call.
                g_NBModel = value;
            }
            get
            {
                return g_NBModel;
            }
        }
        /// <summary>
        /// CPU Mode.
        /// </summary>
        public string GetCPUMode
        {
            get
            {
                if (rootNode != null)
                {
                    // With no CPU type selected yet, the first child of the root becomes the
                    // selection, so merely reading this property changes which element later
                    // accessors use. If that child is not an element, such as a comment, the
                    // as-cast yields null and an empty string is returned.
                    if (g_SelectedElement == null && rootNode.ChildNodes.Count > 0)
                    {
                        g_SelectedElement = rootNode.ChildNodes[0] as XmlElement;
                    }
                    if (g_SelectedElement != null)
                    {
                        // The element name is the CPU type as stored in the file, with underscores
                        // where the original had spaces.
                        return g_SelectedElement.Name;
                    }
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Test configuration file is loading completed.
        /// </summary>
        /// <returns>Retrun TRUE if is loading successfully.</returns>
        public bool IsLoadCompleted()
        {
            // Only checks that a document and a root exist. It says nothing about whether a CPU
            // type or mode has been selected.
            if (LoadDoc == null || rootNode == null)
                return false;
            return true;
        }
        /// <summary>
        /// CPU model is matching with got cpu name.
        /// </summary>
        /// <returns>If match return true;otherwise return false.</returns>
        public bool CPUModelIsMatch()
        {
            bool IsMatched = false;
            if (rootNode != null && LoadDoc != null)
            {
                // The root is looked up again from the document, so this reflects the document as
                // it is now rather than as it was at construction.
                rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER");
                if (rootNode != null)
                {
                    string CPUType = GetCPUTType();
                    // Spaces become underscores so element names, which cannot hold spaces, match
                    // as whole words. Example: "Vendor Core X5-100 CPU" turns into
                    // "Vendor_Core_X5-100_CPU", and a child named "X5-100" matches because
                    // "_X5-100_" occurs in it. The first and last words never match, since they
                    // lack an underscore on one side.
                    CPUType = CPUType.Replace(' ', '_');
                    if (!string.IsNullOrEmpty(CPUType))
                    {
                        foreach (XmlNode node in rootNode.ChildNodes)
                        {
                            // The first matching child in document order wins. When nothing
                            // matches, the previous selection is left unchanged and false is
                            // returned.
                            if (CPUType.IndexOf("_" + node.Name + "_") != -1)
                            {
                                g_SelectedElement = (XmlElement)node;
                                IsMatched = true;
                                break;
                            }
                        }
                    }
                }
            }
            return IsMatched;
        }
        /// <summary>
        /// All CPU model
        /// </summary>
        /// <param name="CPUModelList">[out] List type of string</param>
        public void Retreive(out List<string> CPUModelList)
        {
            // Always hands back a new list, empty when nothing is loaded. Names come back in
            // document order and spelled as element names, with underscores.
            CPUModelList = new List<string>();
            if (rootNode != null)
            {
                for (int Index = 0; Index < rootNode.ChildNodes.Count; Index++)
                {
                    // Non-element children such as comments contribute their node names too, for
                    // example "#comment".
                    CPUModelList.Add(rootNode.ChildNodes[Index].Name);
                }
            }
        }
        /// <summary>
        /// Clear all data.
        /// </summary>
        public void ClearAllData()
        {
            if (rootNode != null)
            {
                // XmlElement.RemoveAll drops attributes as well as children, so Version and
                // RequiredROGGCVersion go too. The CPU, mode and manual-list cursors are not reset
                // and still point at the removed elements.
                rootNode.RemoveAll();
            }
        }
        /// <summary>
        /// Save configuration file.
        /// </summary>
        public void SaveConfigurateFile()
        {
            // Writes a plain copy next to the configuration file with "_" appended, such as
            // ROGTurboGear_ABC1234.xml_, and leaves the file itself untouched. It then opens the
            // copy in Notepad. A failure to start Notepad is ignored, but a failure to save is not
            // caught.
            if (LoadDoc != null && !string.IsNullOrEmpty(Xmlfilepath))
            {
                LoadDoc.Save(Xmlfilepath + "_");
                try
                {
                    Process Noetpad = new Process();
                    Noetpad.StartInfo.FileName = "notepad.exe";
                    Noetpad.StartInfo.Arguments = Xmlfilepath + "_";
                    Noetpad.Start();
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Save configuration file and attach HASH value and encryption marker. 
        /// </summary>
        /// <param name="NBModelName">[in] NB Model Name. The parameter is different to value of GetModelName function. It is a value get from NB services.
        /// The value will be compared with current value when load configuration file.</param>
        public void SaveConfigureFileWithEncrypt(string NBModelName)
        {
            #region TripleDES Encryption
            // The tool is built with the parameter rather than the shared static model name, so
            // the caller decides which model name the saved file is tied to. EncryptAllWithSave
            // receives Xmlfilepath as its target.
            TrippleDESDocumentEncryption Encryption = new TrippleDESDocumentEncryption(LoadDoc, NBModelName);
            Encryption.EncryptAllWithSave(Xmlfilepath);
            Encryption.Clear();
            #endregion
        }
        /// <summary>
        /// Clear Over Clock mode of node data.
        /// There are for example Standard/Optimium/Extreme or maunal mode.
        /// Use these those to identify special overclock modes.
        /// </summary>
        public void ClearOverClockModeData()
        {
            if (g_OverClockModeNode != null)
            {
                // Removes the attributes and children of the current mode or section element. The
                // element stays in the tree and remains the cursor.
                g_OverClockModeNode.RemoveAll();
            }
        }
        /// <summary>
        /// Empties the CPUManualLimitItems section, removing every BCLK_ entry. g_OverClockModeNode
        /// can still point at one of those removed entries afterwards.
        /// </summary>
        public void ClearCPUManualListItemsData()
        {
            if (g_CPUManualListNode != null)
            {
                g_CPUManualListNode.RemoveAll();
            }
        }
        /// <summary>
        /// Select CPU type with parameter.
        /// </summary>
        /// <param name="CPUType">[in] CPU type name such as 9750H/9300H</param>
        /// <returns>If return successful return true; most reason of failing return rue is not call LoadCompleted function before calling.</returns>
        public bool SelectedCPUType(string CPUType)
        {
            bool CPUTypeSelectIsSuccessful = false;
            try
            {
                if (rootNode != null && !string.IsNullOrEmpty(CPUType))
                {
                    // Spaces become underscores to match the names CPUModelIsMatch compares
                    // against. For example, "X5 100" selects or creates the element X5_100.
                    CPUType = CPUType.Replace(' ', '_');
                    // The name is spliced into an XPath expression. A name that is not a valid
                    // path step or element name throws, and the catch turns that into a false
                    // return.
                    XmlNode node = LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER/" + CPUType);
                    if (node != null)
                    {
                        g_SelectedElement = node as XmlElement;
                    }
                    else
                    {
                        // A CPU type not yet in the file is appended as an empty element, so the
                        // later setters can fill it.
                        g_SelectedElement = LoadDoc.CreateElement(CPUType);
                        rootNode.AppendChild(g_SelectedElement);
                    }
                    // True both for an existing element and for a newly created one, as long as a
                    // root exists and no exception occurred.
                    CPUTypeSelectIsSuccessful = true;
                }
            }
            catch (Exception)
            {

            }
            return CPUTypeSelectIsSuccessful;
        }
        /// <summary>
        /// Configuration version.
        /// </summary>
        public string GetConfigureVersion
        {
            get
            {
                string Version = string.Empty;
                if (rootNode != null)
                {
                    // GetAttribute returns an empty string for a missing attribute. The next check
                    // replaces that with the default "1.0.0".
                    Version = ((XmlElement)rootNode).GetAttribute("Version");
                }
                if (string.IsNullOrEmpty(Version))
                {
                    Version = "1.0.0";
                }
                return Version;
            }
            set
            {
                // Writes onto the root element and does nothing before a document has been loaded
                // or created.
                if (rootNode != null)
                {
                    ((XmlElement)rootNode).SetAttribute("Version", value);
                }
            }
        }
        /// <summary>
        /// Require ROG Gaming Center version
        /// </summary>
        public string RequiredROGGCVersion
        {
            get
            {
                string Version = string.Empty;
                if (rootNode != null)
                {
                    Version = ((XmlElement)rootNode).GetAttribute("RequiredROGGCVersion");
                }
                if (string.IsNullOrEmpty(Version))
                {
                    // Same fallback rule as GetConfigureVersion, with "0.0.0" as the default for a
                    // missing or empty attribute.
                    Version = "0.0.0";
                }
                return Version;
            }
            set
            {
                if (rootNode != null)
                {
                    ((XmlElement)rootNode).SetAttribute("RequiredROGGCVersion", value);
                }
            }
        }
        /// <summary>
        /// Judge OverClock type of selected node is supporting or not.
        /// </summary>
        public int SupportOverClockMode
        {
            get
            {
                // A missing attribute, no selected CPU element, or text that is not an integer all
                // yield 0. So 0 also stands for an absent or unreadable value.
                int OverClockTye = 0;
                string Value = string.Empty;
                if (g_SelectedElement != null)
                {
                    Value = g_SelectedElement.GetAttribute("SupportOverClockMode");
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    if (!int.TryParse(Value, out OverClockTye))
                    {
                        OverClockTye = 0;
                    }
                }

                return OverClockTye;
            }
            set
            {
                if (g_SelectedElement != null)
                {
                    g_SelectedElement.SetAttribute("SupportOverClockMode", value.ToString());
                }
            }
        }
        /// <summary>
        /// Get overclock type.
        /// </summary>
        public int OverClockType
        {
            get
            {
                // Parsed the same way as SupportOverClockMode, 0 when absent or not an integer.
                // The value lives on the CPU-type element, not on the mode node.
                int OverClockTye = 0;
                string Value = string.Empty;
                if (g_SelectedElement != null)
                {
                    Value = g_SelectedElement.GetAttribute("OverClockType");
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    if (!int.TryParse(Value, out OverClockTye))
                    {
                        OverClockTye = 0;
                    }
                }

                return OverClockTye;
            }
            set
            {
                if (g_SelectedElement != null)
                {
                    // Stored through int.ToString and read back with int.TryParse by the getter
                    // above.
                    g_SelectedElement.SetAttribute("OverClockType", value.ToString());
                }
            }
        }
        /// <summary>
        /// Judge the CPU is supporting FORCEIWDD Notify fucntion.
        /// </summary>
        public bool IsSupportDNotify
        {
            get
            {
                bool IsSupported = false;
                string Value = string.Empty;
                if (g_SelectedElement != null)
                {
                    Value = g_SelectedElement.GetAttribute("IsSupportDNotify");
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    // bool.TryParse accepts "true" or "false" in any letter case. Any other text,
                    // or a missing attribute, gives false.
                    if (!bool.TryParse(Value, out IsSupported))
                    {
                        return false;
                    }
                }

                return IsSupported;
            }
            set
            {
                if (g_SelectedElement != null)
                {
                    // bool.ToString writes "True" or "False", which the getter parses back.
                    g_SelectedElement.SetAttribute("IsSupportDNotify", value.ToString());
                }
            }
        }
        /// <summary>
        /// XMP memory frequency.
        /// </summary>
        public string XMPFrequency
        {
            get
            {
                string Freq = null;
                if (g_SelectedElement != null)
                {
                    Freq = g_SelectedElement.GetAttribute("XMPFrequency");
                }
                if (string.IsNullOrEmpty(Freq))
                {
                    // An absent value on the selected CPU element defaults to "2800". The setter
                    // stores whatever text it is given without checking it.
                    Freq = "2800";
                }
                return Freq;
            }
            set
            {
                if (g_SelectedElement != null)
                {
                    g_SelectedElement.SetAttribute("XMPFrequency", value);
                }
            }
        }
        /// <summary>
        /// Selected specified overclock mode with parameter
        /// </summary>
        /// <param name="OverClockMode">[in] OverClock type.</param>
        /// <returns>If successful return true.</returns>
        public bool SelectedOverClockMode(int OverClockMode)
        {
            // Only modes 1 to 4 pass this guard. 0 maps to the placeholder entry, values at or
            // past the list length (5 or more) are rejected, and so is a call made before a CPU
            // type is selected. Example: 2 selects or creates the "Optimum" child of the current
            // CPU element.
            if (OverClockMode == 0 || OverClockMode >= OverClocModeList.Length || g_SelectedElement == null)
                return false;
            XmlNode node = g_SelectedElement.SelectSingleNode(OverClocModeList[OverClockMode]);
            if (node == null)
            {
                node = LoadDoc.CreateElement(OverClocModeList[OverClockMode]);
                // A missing mode element is created under the CPU element with no attributes.
                // Every value property reads empty for it until set.
                g_SelectedElement.AppendChild(node);
            }
            // From here on the value properties read and write this mode element, until another
            // selection method moves the cursor.
            g_OverClockModeNode = node as XmlElement;
            return true;
        }
        /// <summary>
        /// Return overclock mode node.
        /// </summary>
        public XmlNode GetOverClockModeNode
        {
            get
            {
                // Returns a deep copy, so edits to the returned node do not reach the document.
                // g_OverClockModeNode must be set beforehand, since CloneNode is called on it
                // directly.
                return g_OverClockModeNode.CloneNode(true);
            }
        }
        /// <summary>
        /// Set manul mode of CPU limit items
        /// </summary>
        /// <param name="BCLK">[in] Set a string what is from CPU manual overclock limit items.</param>
        /// <returns></returns>
        public bool SetCPUManualLimitItems(string BCLK)
        {
            // Requires SelectedCPUManualLimitSection first, because the lookup runs on
            // g_CPUManualListNode without a null check. Example: "100" selects or creates the
            // child BCLK_100, which becomes the overclock cursor. The return value is true
            // whenever no exception occurs.
            string NodeName = string.Format("BCLK_{0}", BCLK);
            XmlNode node = g_CPUManualListNode.SelectSingleNode(NodeName);
            if (node == null)
            {
                node = LoadDoc.CreateElement(NodeName);
                g_CPUManualListNode.AppendChild(node);
            }
            // The manual-list cursor stays on the section and only the overclock cursor moves.
            // Further calls with other strings keep adding sibling entries under the same section.
            g_OverClockModeNode = node as XmlElement;
            return true;
        }
        /// <summary>
        /// Selected CPU manual limit items section.
        /// </summary>
        /// <returns></returns>
        public int SelectedCPUManualLimitSection()
        {
            // Finds or creates the CPUManualLimitItems child of the selected CPU element and
            // returns its child count, which is the valid index range for
            // SetCPUManualLimitItems(int). A result of 0 means either that no CPU is selected or
            // that the section is empty.
            if (g_SelectedElement != null)
            {
                XmlNode node = g_SelectedElement.SelectSingleNode(CPUManualLimitItems);
                if (node == null)
                {
                    node = LoadDoc.CreateElement(CPUManualLimitItems);
                    g_SelectedElement.AppendChild(node);
                }
                // Only records the section as the manual-list cursor. The overclock cursor moves
                // on a following SetCPUManualLimitItems call.
                g_CPUManualListNode = node as XmlElement;
                return g_CPUManualListNode.ChildNodes.Count;
            }
            return 0;
        }
        /// <summary>
        /// Set one of CPU BCLK feeds with setting prameter.
        /// </summary>
        /// <param name="SelectIndex">[in] Index of feeds of CPU BCLK.</param>
        /// <returns></returns>
        public bool SetCPUManualLimitItems(int SelectIndex)
        {
            if (g_CPUManualListNode != null)
            {
                // Indexes follow the document order of the section's children, and an index at or
                // past the count returns false. A child that is not an element also returns false
                // through the null check below.
                if (SelectIndex < g_CPUManualListNode.ChildNodes.Count)
                {
                    g_OverClockModeNode = g_CPUManualListNode.ChildNodes[SelectIndex] as XmlElement;
                    return g_OverClockModeNode != null;
                }
            }
            return false;
        }
        /// <summary>
        /// Selected GPU manual limit items section.
        /// </summary>
        /// <returns>If successful return true, other return false.</returns>
        public bool SelectedGPUManualLimitSection()
        {
            if (g_SelectedElement != null)
            {
                XmlNode node = g_SelectedElement.SelectSingleNode(GPUManualLimitItems);
                if (node == null)
                {
                    node = LoadDoc.CreateElement(GPUManualLimitItems);
                    g_SelectedElement.AppendChild(node);
                }
                // Unlike the CPU section, the GPU section element itself becomes the cursor. GPU
                // values are stored as attributes directly on GPUManualLimitItems, with no
                // per-BCLK children.
                g_OverClockModeNode = node as XmlElement;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Selected offset limit items section.
        /// </summary>
        /// <returns>If successful return true, other return false.</returns>
        public bool SelectedFanOffsetLimitSection()
        {
            if (g_SelectedElement != null)
            {
                XmlNode node = g_SelectedElement.SelectSingleNode(FanOffsetLimitItems);
                if (node == null)
                {
                    node = LoadDoc.CreateElement(FanOffsetLimitItems);
                    g_SelectedElement.AppendChild(node);
                }
                // Same pattern for fan offsets: values set after this call land directly on the
                // FanOffsetLimitItems element.
                g_OverClockModeNode = node as XmlElement;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Set OverClocking item attribute value.
        /// </summary>
        /// <param name="AttributeName">[in] OverClocking item name.</param>
        /// <param name="AttributeValue">[in] Value.</param>
        public void SetAttribute(string AttributeName, decimal AttributeValue)
        {
            if (g_OverClockModeNode != null)
            {
                // Formats with en-US, so 1.25m is stored as "1.25" even on a locale that uses a
                // decimal comma.
                g_OverClockModeNode.SetAttribute(AttributeName, AttributeValue.ToString(g_EnglishCulture));
            }
        }
        /// <summary>
        /// Get OverClocking item attribute value.
        /// </summary>
        /// <param name="AttributeName">[in] OverClocking item name.</param>
        /// <param name="AttributeValue">[out] Value.</param>
        /// <returns></returns>
        public bool GetAttribute(string AttributeName, out decimal AttributeValue)
        {
            string Value = null;
            bool IsSuccessful = false;
            AttributeValue = 0;
            if (g_OverClockModeNode != null)
            {
                Value = g_OverClockModeNode.GetAttribute(AttributeName);
            }
            if (!string.IsNullOrEmpty(Value))
            {
                // NumberStyles.Float with en-US accepts a sign, a dot decimal point and exponents
                // such as "1.5E2", but not thousands separators. "1,000" therefore fails and
                // leaves the out value 0. A missing attribute or a null cursor also returns false.
                IsSuccessful =  decimal.TryParse(Value, System.Globalization.NumberStyles.Float, g_EnglishCulture, out AttributeValue);
            }
            return IsSuccessful;
        }
        /// <summary>
        /// Get bool value.
        /// </summary>
        /// <param name="AttributeName">[in] Attribute item.</param>
        /// <param name="AttributeValue">[out] Value.</param>
        /// <returns></returns>
        public bool GetAttribute(string AttributeName, out bool AttributeValue)
        {
            string Value = null;
            bool IsSuccessful = false;
            AttributeValue = false;
            if (g_OverClockModeNode != null)
            {
                Value = g_OverClockModeNode.GetAttribute(AttributeName);
            }
            if (!string.IsNullOrEmpty(Value))
            {
                // Booleans follow bool.TryParse: "true" or "false" in any letter case succeed.
                // Anything else returns false with AttributeValue false.
                IsSuccessful = bool.TryParse(Value, out AttributeValue);
            }
            return IsSuccessful;
        }
        private int GetOverClockAttributeValueToInt(string AttributeName)
        {
            // int.MinValue marks both a null cursor and text that is not an integer. Parsing here
            // uses the current culture, not g_EnglishCulture.
            int value = int.MinValue;
            if (g_OverClockModeNode != null)
            {
                // A missing attribute comes back as "", which fails to parse and falls to the
                // sentinel.
                if (!int.TryParse(g_OverClockModeNode.GetAttribute(AttributeName), out value))
                {
                    value = int.MinValue;
                }
            }
            return value;
        }
        private decimal GetOverClockAttributeValueToDecimal(string AttributeName)
        {
            // The sentinel depends on the path taken. With no cursor the result stays
            // decimal.MinValue, while a failed parse yields int.MinValue, -2147483648, converted
            // to decimal.
            decimal value = decimal.MinValue;
            if (g_OverClockModeNode != null)
            {
                if (!decimal.TryParse(g_OverClockModeNode.GetAttribute(AttributeName), System.Globalization.NumberStyles.Float, g_EnglishCulture, out value))
                {
                    value = int.MinValue;
                }
            }
            return value;
        }
        /// <summary>
        /// BCLK value
        /// </summary>
        public decimal BCLK
        {
            get
            {
                decimal Value = 0;
                if (g_OverClockModeNode != null)
                {
                    // Recovers the number from the element name that
                    // SetCPUManualLimitItems(string) wrote: "BCLK_100" loses its first five
                    // characters and parses to 100. For a mode or section cursor such as "Optimum"
                    // the remainder "um" fails to parse and the result is 0. Parsing uses the
                    // current culture, not g_EnglishCulture.
                    string Name = g_OverClockModeNode.Name;
                    if (Name.Length > 5)
                    {
                        Name = Name.Substring(5, Name.Length - 5);
                        decimal.TryParse(Name, out Value);
                    }
                }
                return Value;
            }
        }
        /// <summary>
        /// Docking fan offset.
        /// </summary>
        public string DockingFanOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Like the string properties that follow, this returns null when no cursor is
                    // set and an empty string when the attribute is simply missing. The attribute
                    // name comes from TurboGearItems.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.DockingFanOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    // The value is stored exactly as given, with no parsing or range check, on
                    // whichever element the overclock cursor currently points at.
                    g_OverClockModeNode.SetAttribute(TurboGearItems.DockingFanOffset, value);
                }
            }
        }
        /// <summary>
        /// System fan offset.
        /// </summary>
        public string SystemFanOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Read from the same cursor as DockingFanOffset. The fan offsets are only
                    // found here when the fan section is the one selected.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.SystemFanOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.SystemFanOffset, value);
                }
            }
        }
        /// <summary>
        /// Input clock for memory. This clock is the BCLK multiplied by the CPU ratio.
        /// </summary>
        public string ReferenceClock
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Returned as raw text. Callers convert it themselves, since this property
                    // applies neither the en-US parsing nor the defaults used by GetAttribute.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ReferenceClock);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ReferenceClock, value);
                }
            }
        }
        /// <summary>
        /// XMP Profile Status.
        /// </summary>
        public string XMPProfileStatus
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Reads the attribute as stored text, with no default. An empty string means
                    // the current mode or section never had the value written.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.XMPProfileStatus);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.XMPProfileStatus, value);
                }
            }
        }
        /// <summary>
        /// The processor cache ration that is set as a multiplier on the reference clock.
        /// </summary>
        public string ProcessorCacheRatio
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ProcessorCacheRatio);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ProcessorCacheRatio, value);
                }
            }
        }
        /// <summary>
        /// The processor core voltage in voltage offset mode.
        /// </summary>
        public string CoreVoltage
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // The core and cache voltage properties each map to a separate attribute, so
                    // setting one never changes another.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CoreVoltage);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CoreVoltage, value);
                }
            }
        }
        /// <summary>
        /// The processor cache voltage in voltage offset mode.
        /// </summary>
        public string CacheVoltage
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CacheVoltage);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CacheVoltage, value);
                }
            }
        }
        /// <summary>
        /// The processor cache voltage offset value in offset mode.
        /// </summary>
        public string CacheVoltageOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CacheVoltageOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CacheVoltageOffset, value);
                }
            }
        }
        /// <summary>
        /// The processor core voltage offset value in offset mode.
        /// </summary>
        public string CoreVoltageOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CoreVoltageOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CoreVoltageOffset, value);
                }
            }
        }
        /// <summary>
        /// The processor cache maximum current in amperes
        /// </summary>
        public string CacheIccMax
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CacheIccMax);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CacheIccMax, value);
                }
            }
        }
        /// <summary>
        /// The processor core maximum current in amperes.
        /// </summary>
        public string CoreIccMax
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CoreIccMax);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CoreIccMax, value);
                }
            }
        }
        /// <summary>
        /// The minimum memory clock multiplier allowed.
        /// </summary>
        public string MemoryControl
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryControl);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    // Calling ToString on a string returns the same text, so this stores the value
                    // unchanged, like the other string setters.
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryControl, value.ToString());
                }
            }
        }

        /// <summary>
        /// The current memory clock multiplier.
        /// </summary>
        public string MemoryMultipliers
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryMultipliers);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    // Stored as given on the current cursor element. The getter returns it as text
                    // without parsing.
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryMultipliers, value.ToString());
                }
            }
        }
        /// <summary>
        /// The minimum allowed memory frequency in MHz, which may be limited by silicon capability or user preference.
        /// </summary>
        public string MemoryClockMultipliers
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryClockMultipliers);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryClockMultipliers, value);
                }
            }
        }
        /// <summary>
        /// The processor core maximum current in amperes from LWMR.
        /// </summary>
        public string ProcessorCoreIccMax
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ProcessorCoreIccMax);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ProcessorCoreIccMax, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数1。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore1
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Stored as text. Nothing here checks that the value falls within the 0 to 16
                    // range the comment above lists.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore1);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore1, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数2。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore2
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Each numbered core property reads its own TurboGearItems attribute, so the
                    // ten values are independent of one another.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore2);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore2, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数3。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore3
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore3);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore3, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数4。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore4
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore4);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore4, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数5。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore5
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore5);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore5, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数6。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore6
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore6);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore6, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数7。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore7
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore7);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore7, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数8。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore8
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore8);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore8, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数9。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore9
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore9);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore9, value);
                }
            }
        }
        /// <summary>
        /// Overclock开启活跃核心数10。
        /// 0：以软体判断开启活跃核心数(BIOS_Default)
        /// 1：开启1个活跃核心
        /// 2：开启2个活跃核心
        /// 3：开启3个活跃核心
        /// 4：开启4个活跃核心
        /// 5：开启5个活跃核心
        /// 6：开启6个活跃核心
        /// 7：开启7个活跃核心
        /// 8：开启8个活跃核心
        /// 9：开启9个活跃核心
        /// 10：开启10个活跃核心
        /// 11：开启11个活跃核心
        /// 12：开启12个活跃核心
        /// 13：开启13个活跃核心
        /// 14：开启14个活跃核心
        /// 15：开启15个活跃核心
        /// 16：开启16个活跃核心
        /// </summary>
        public string ActivitCore10
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.ActivitCore10);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.ActivitCore10, value);
                }
            }
        }
        /// <summary>
        /// Turbo boost short power maximun.
        /// </summary>
        public string TurboBoostShortPowerMax
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // The short and long power limits are separate attributes. Neither property
                    // compares or orders them against the other.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.TurboBoostShortPowerMax);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.TurboBoostShortPowerMax, value);
                }
            }
        }
        /// <summary>
        /// Turbo boost power maximun.
        /// </summary>
        public string TurboBoostPowerMax
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.TurboBoostPowerMax);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.TurboBoostPowerMax, value);
                }
            }
        }
        /// <summary>
        /// Voltage mode.
        /// </summary>
        public string CoreVoltageMode
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CoreVoltageMode);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    // CoreVoltageMode and CacheVoltageMode are stored independently and read back
                    // as raw text.
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CoreVoltageMode, value.ToString());
                }
            }
        }
        /// <summary>
        /// Voltage mode.
        /// </summary>
        public string CacheVoltageMode
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.CacheVoltageMode);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CacheVoltageMode, value.ToString());
                }
            }
        }
        /// <summary>
        /// Graphics offset limit.
        /// </summary>
        public string GraphicsOffsetLimit
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // Read from the current cursor, which is the GPU section itself after
                    // SelectedGPUManualLimitSection has run.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.GraphicsOffsetLimit);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.GraphicsOffsetLimit, value);
                }
            }
        }
        /// <summary>
        /// Memory offset limit.
        /// </summary>
        public string MemoryOffsetLimit
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryOffsetLimit);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryOffsetLimit, value);
                }
            }
        }
        /// <summary>
        /// Memory offset lower limit.
        /// </summary>
        public string MemoryOffsetLowerLimit
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryOffsetLowerLimit);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryOffsetLowerLimit, value);
                }
            }
        }
        /// <summary>
        /// Graphics offset lower limit.
        /// </summary>
        public string GraphicsOffsetLowerLimit
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.GraphicsOffsetLowerLimit);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.GraphicsOffsetLowerLimit, value);
                }
            }
        }
        /// <summary>
        /// GPU processor closck offset.
        /// </summary>
        public string GPUProcessorClockOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    // The value is kept as text, so an offset such as "-100" comes back exactly as
                    // it was written.
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.GPUProcessorClockOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.GPUProcessorClockOffset, value);
                }
            }
        }
        /// <summary>
        /// GPU memory clock offset.
        /// </summary>
        public string GPUMemoryClockOffset
        {
            get
            {
                if (g_OverClockModeNode != null)
                {
                    return g_OverClockModeNode.GetAttribute(TurboGearItems.GPUMemoryClockOffset);
                }
                return null;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.GPUMemoryClockOffset, value);
                }
            }
        }
        /// <summary>
        /// Memory by atk voltage.
        /// </summary>
        public int MemoryVoltageByATK
        {
            get
            {
                string Value = null;
                bool Result = false;
                int ReturnValue = 0;

                if (g_OverClockModeNode != null)
                {
                    // Reads the attribute from the overclock cursor and defers the fallback to the
                    // check below.
                    Value = g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryVoltageByATK);
                }

                if (!string.IsNullOrEmpty(Value))
                {
                    Result = int.TryParse(Value, out ReturnValue);
                }

                if (!Result)
                {
                    // Example: a stored "3" returns 3, while a missing attribute, an empty string
                    // or "3.5" all return 2, the same as a stored "2".
                    return 2;
                }
                return ReturnValue;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryVoltageByATK, value.ToString());
                }
            }
        }
        /// <summary>
        /// Memory by atk voltage on XMP.
        /// </summary>
        public int MemoryVoltageByATKOnXMP
        {
            get
            {
                string Value = null;
                bool Result = false;
                int ReturnValue = 0;

                if (g_OverClockModeNode != null)
                {
                    Value = g_OverClockModeNode.GetAttribute(TurboGearItems.MemoryVoltageByATKOnXMP);
                }

                if (!string.IsNullOrEmpty(Value))
                {
                    Result = int.TryParse(Value, out ReturnValue);
                }

                if (!Result)
                {
                    // Same default of 2 as MemoryVoltageByATK, read from a separate attribute that
                    // holds the XMP setting.
                    return 2;
                }
                return ReturnValue;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.MemoryVoltageByATKOnXMP, value.ToString());
                }
            }
        }
        /// <summary>
        /// Full speed enable/disable switch.
        /// </summary>
        public bool GPUFanIsFullSpeed
        {
            get
            {
                bool Settings = false;
                string Value = string.Empty;
                if (g_OverClockModeNode != null)
                {
                    Value = g_OverClockModeNode.GetAttribute(TurboGearItems.GPUFanIsFullSpeed);
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    // Text that bool.TryParse rejects returns false, the same as a missing
                    // attribute or a null cursor.
                    if (!bool.TryParse(Value, out Settings))
                    {
                        return false;
                    }
                }

                return Settings;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    // Written as "True" or "False" by bool.ToString, which the getter parses back.
                    g_OverClockModeNode.SetAttribute(TurboGearItems.GPUFanIsFullSpeed, value.ToString());
                }
            }
        }
        /// <summary>
        /// Full speed enable/disable switch.
        /// </summary>
        public bool CPUFanIsFullSpeed
        {
            get
            {
                bool Settings = false;
                string Value = string.Empty;
                if (g_OverClockModeNode != null)
                {
                    Value = g_OverClockModeNode.GetAttribute(TurboGearItems.CPUFanIsFullSpeed);
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    // Same parsing rule as GPUFanIsFullSpeed: unreadable text or a missing value
                    // reads as false.
                    if (!bool.TryParse(Value, out Settings))
                    {
                        return false;
                    }
                }

                return Settings;
            }
            set
            {
                if (g_OverClockModeNode != null)
                {
                    g_OverClockModeNode.SetAttribute(TurboGearItems.CPUFanIsFullSpeed, value.ToString());
                }
            }
        }
    }
}
