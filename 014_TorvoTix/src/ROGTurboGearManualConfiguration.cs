/*
 * Keeps the manual turbo-gear settings in Data\ROGTurboGearManual.xml, stored encrypted with
 * TrippleDESDocumentEncryption under the mode name ROGManualParameter. The constructor tries to
 * load and decrypt that file and to find the Manual element. If any step fails, it rebuilds the
 * file from a default configuration. IsInitialization reports whether a Manual element ended up in
 * memory. LoadDoc stays plaintext in memory; only the saved copy is encrypted.
 */
using System;
using System.IO;
using System.Xml;

namespace TorvoTix
{
    public class ROGTurboGearManualConfiguration : ROGTurboGearConfiguration
    {
        /// <summary>
        /// Set in the constructor and reused to place the backup file next to the XML file.
        /// </summary>
        private string DataDirectory = string.Empty;

        public ROGTurboGearManualConfiguration()
            : base()
        {
            try
            {
                // Creates the Data folder under DEFAULT_XML_BASE_PATH if it does not exist.
                DataDirectory = ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH + "\\Data";
                DirectoryInfo dirInfor = new DirectoryInfo(DataDirectory);
                g_OverClockModeNode = null;

                if (!dirInfor.Exists)
                    dirInfor.Create();

                Xmlfilepath = string.Format("{0}\\ROGTurboGearManual.xml", DataDirectory);

                if (File.Exists(Xmlfilepath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Xmlfilepath);
                    TrippleDESDocumentEncryption NBModeInstance = new TrippleDESDocumentEncryption(doc, @"ROGManualParameter");
                    if (NBModeInstance.DecryptAll())
                    {
                        NBModeInstance.Clear();
                        LoadDoc = doc;
                        // Stays null if the decrypted document has no
                        // BRIVERIA_ROG_GAMING_CENTER/Manual node; the finally block then rebuilds
                        // the file.
                        g_OverClockModeNode = (XmlElement)LoadDoc.SelectSingleNode("BRIVERIA_ROG_GAMING_CENTER/Manual");
                    }
                }
            }
            catch (Exception)
            {
                g_OverClockModeNode = null;
            }
            finally
            {
                // Runs after success, after a swallowed exception, or when no file exists. A null
                // node at this point always leads to CreateManualFile.
                if (g_OverClockModeNode == null)
                    CreateManualFile(Xmlfilepath);
            }
        }

        public bool IsInitialization
        {
            get
            {
                // False when CreateManualFile could not produce a Manual node.
                return (g_OverClockModeNode != null);
            }
        }

        public void SaveConfigureFileWithEncrypt()
        {
            try
            {
                if (File.Exists(Xmlfilepath))
                {
                    string BackupName = string.Format("{0}\\ROGTurboGearManual.backup", DataDirectory);
                    // Overwrites any earlier backup before the new encrypted version is written.
                    File.Copy(Xmlfilepath, BackupName, true);
                }

                // Encrypts a deep clone, so LoadDoc and g_OverClockModeNode stay readable after
                // saving. A null LoadDoc throws here, the exception is caught, and nothing is
                // saved.
                XmlDocument SaveDoc = (XmlDocument)LoadDoc.CloneNode(true);
                TrippleDESDocumentEncryption NBModeInstance = new TrippleDESDocumentEncryption(SaveDoc, @"ROGManualParameter");
                if (NBModeInstance.EncryptAll())
                {
                    SaveDoc.Save(Xmlfilepath);
                    NBModeInstance.Clear();
                }
            }
            catch (Exception) { }
        }

        public bool CreateManualFile(string XmlfilePath)
        {
            try
            {
                // Deletes the file at the Xmlfilepath field first, so no backup is made on this
                // path.
                if (File.Exists(Xmlfilepath))
                    File.Delete(Xmlfilepath);

                ROGTurboGearConfiguration DefaultData = new ROGTurboGearConfiguration(true);

                // Builds the file only when the CPU model matches and overclock mode 4 can be
                // selected. Otherwise it returns false and the node stays null.
                if (DefaultData.CPUModelIsMatch() && DefaultData.SelectedOverClockMode(4))
                {
                    LoadDoc = new XmlDocument();
                    XmlNode OverClockModeNode = LoadDoc.CreateElement("BRIVERIA_ROG_GAMING_CENTER");
                    LoadDoc.AppendChild(OverClockModeNode);

                    // ImportNode copies the default node into LoadDoc, because a node from another
                    // document cannot be appended directly.
                    XmlNode importNode = LoadDoc.ImportNode(DefaultData.GetOverClockModeNode, true);                    
                    OverClockModeNode.AppendChild(importNode);
                    g_OverClockModeNode = (XmlElement)importNode;

                    SaveConfigureFileWithEncrypt();
                    return true;
                }
            }
            catch (Exception){}            
            return false;
        }
    }
}
