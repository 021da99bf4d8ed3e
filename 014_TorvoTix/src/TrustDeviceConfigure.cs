/*
 * Keeps a trusted-device list in an XML file whose name includes the machine's BIOS product name,
 * read from the 64-bit registry view. The constructor loads the file and passes it to a
 * TrippleDESDocumentEncryption object for DecryptAll. When that fails and the caller allows it,
 * the constructor starts an empty document instead. SaveConfigureFileWithEncrypt hands the
 * document back to that class to be written. Each device is one child of the root element, named
 * after its encoded MAC address and carrying a DeviceName attribute. A shared selection decides
 * which child the attribute getters and setters use.
 */
using System;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace TorvoTix
{
    /// <summary>
    /// Plain data carrier passed in and out of TrustDeviceConfigure.
    /// </summary>
    public class TrustDevice
    {
        public String DeviceName;
        public String DeviceMacAddress;
    }

    public sealed class TrustDeviceConfigure
    {
        /// <summary>
        /// Appears in the file name and is passed to the encryption object; saving is skipped while
        /// it is empty.
        /// </summary>
        String NBModel = String.Empty;

        /// <summary>
        /// Selection shared by GetAttributeValue, SetAttributeValue and GetTrustDeviceList.
        /// </summary>
        private XmlElement g_SelectedElement = null;
        private int g_SelectedIndex = -1;

        /// <summary>
        /// All three stay null while nothing is loaded or created, and members guard on null before
        /// using them.
        /// </summary>
        private XmlDocument LoadDoc = null;
        private XmlNode rootNode = null;
        private String xmlfilepath;

        /// <summary>
        /// Returns SystemProductName under HARDWARE\DESCRIPTION\System\BIOS, or an empty string
        /// when the key or value is missing.
        /// </summary>
        private String GetModeName()
        {
            RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            if (localKey != null)
            {
                RegistryKey rKey64 = localKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");
                if (rKey64 != null)
                {
                    return (String)rKey64.GetValue("SystemProductName", String.Empty);
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Loading succeeds only if the model name is known, the file parses, DecryptAll returns
        /// true and the root element is found; any exception resets the three document fields to
        /// null. The finally block runs either way: with IsCreateNew true and no root, it builds an
        /// in-memory document with the expected root and path, which reaches disk only through
        /// SaveConfigureFileWithEncrypt.
        /// </summary>
        public TrustDeviceConfigure(String path, Boolean IsCreateNew)
        {
            try
            {
                NBModel = GetModeName();

                if (!String.IsNullOrEmpty(NBModel))
                {
                    XmlDocument doc = new XmlDocument();
                    // Stops the parser from fetching external resources such as DTDs.
                    doc.XmlResolver = null;
                    doc.Load(String.Format("{0}\\TrustDeviceList_{1}.xml", path, NBModel));

                    TrippleDESDocumentEncryption des = new TrippleDESDocumentEncryption(doc, NBModel);
                    if (des.DecryptAll())
                    {
                        des.Clear();

                        LoadDoc = doc;
                        rootNode = LoadDoc.SelectSingleNode("BRIVERIA_ELVAVEL_GAMING_CENTER");
                       
                        xmlfilepath = String.Format("{0}\\TrustDeviceList_{1}.xml", path, NBModel);
                    }
                }
            }
            catch (System.Exception)
            {
                LoadDoc = null;
                rootNode = null;
                xmlfilepath = null;
            }
            finally
            {
                if (IsCreateNew)
                {
                    if (rootNode == null)
                    {
                        xmlfilepath = String.Format("{0}\\TrustDeviceList_{1}.xml", path, NBModel);

                        LoadDoc = new XmlDocument();
                        rootNode = LoadDoc.CreateElement("BRIVERIA_ELVAVEL_GAMING_CENTER");
                        LoadDoc.AppendChild(rootNode);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the root in memory, which also drops its attributes, deletes the file and resets
        /// the selection index.
        /// </summary>
        public void ClearAllData()
        {
            if (rootNode != null)
            {
                rootNode.RemoveAll();
                File.Delete(xmlfilepath);
                g_SelectedIndex = -1;
            }
        }

        public void SaveConfigureFileWithEncrypt()
        {
            if (LoadDoc != null)
            {
                if (!String.IsNullOrEmpty(NBModel))
                {
                    TrippleDESDocumentEncryption des = new TrippleDESDocumentEncryption(LoadDoc, NBModel);
                    des.EncryptAllWithSave(xmlfilepath);
                    des.Clear();
                }
            }
        }

        /// <summary>
        /// Returns -1 when no document is loaded, so callers treat anything below 1 as empty.
        /// </summary>
        public Int32 Count
        {
            get
            {
                if (rootNode != null)
                {
                    return rootNode.ChildNodes.Count;
                }

                return (-1);
            }
        }

        public Int32 SelectedElementIndex
        {
            get
            {
                return g_SelectedIndex;
            }
            // An index at or above Count is ignored and the previous selection stays.
            set
            {
                if (rootNode != null)
                {
                    if (rootNode.ChildNodes.Count > value)
                    {
                        g_SelectedElement = (XmlElement)(rootNode.ChildNodes[value]);
                        g_SelectedIndex = value;
                    }
                }
            }
        }

        private Int32 SelectElement(String NodeName)
        {
            Int32 ElementIndex = -1;

            if (rootNode != null)
            {
                for (Int32 i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    if (rootNode.ChildNodes[i].Name == NodeName)
                    {
                        g_SelectedElement = (XmlElement)(rootNode.ChildNodes[i]);
                        ElementIndex = i;
                        break;
                    }
                }

                if (ElementIndex == -1)
                {
                    ElementIndex = AddElement(NodeName, true);
                }
            }

            return ElementIndex;
        }

        /// <summary>
        /// The child name comes from XmlConvert.EncodeLocalName, which escapes characters invalid
        /// in XML names; for example, a colon becomes _x003A_. A MAC that is already present is
        /// appended again as another child. Returns the new index, or -1 with no document.
        /// </summary>
        public Int32 AddElement(String MacAddress, Boolean IsSelectElement)
        {
            Int32 ElementIndex = -1;

            if (rootNode != null)
            {
                XmlElement AddNode = LoadDoc.CreateElement(XmlConvert.EncodeLocalName(MacAddress));
                rootNode.AppendChild(AddNode);
                ElementIndex = rootNode.ChildNodes.Count - 1;

                if (IsSelectElement)
                {
                    g_SelectedElement = AddNode;
                }
            }

            return ElementIndex;
        }

        private String GetAttributeValue(String AttributeName)
        {
            String vAttributeValue = String.Empty;

            if (g_SelectedElement != null)
            {
                vAttributeValue = g_SelectedElement.GetAttribute(AttributeName);
            }

            return vAttributeValue;
        }

        /// <summary>
        /// DeviceName lands on the new child because AddElement was told to select it; returns
        /// false only when no document is loaded.
        /// </summary>
        public Boolean AddReleaseFile(TrustDevice trustdevice)
        {
            Boolean IsOk = false;

            if (AddElement(trustdevice.DeviceMacAddress, true) >= 0)
            {
                SetAttributeValue("DeviceName", trustdevice.DeviceName);
                IsOk = true;
            }

            return IsOk;
        }

        private void SetAttributeValue(String AttributeName, String AttributeValue)
        {
            if (g_SelectedElement != null)
            {
                g_SelectedElement.SetAttribute(AttributeName, AttributeValue);
            }
        }

        /// <summary>
        /// Each pass sets SelectedElementIndex, so with three children the array holds three
        /// devices and the selection ends at index 2. MACs come back through XmlConvert.DecodeName.
        /// An empty or unloaded list gives false and a null array.
        /// </summary>
        public Boolean GetTrustDeviceList(out TrustDevice[] trustdeviceList)
        {
            Boolean IsOk = false;

            Int32 TotalTrustDeviceCount = Count;
            trustdeviceList = null;

            if (TotalTrustDeviceCount > 0)
            {
                trustdeviceList = new TrustDevice[TotalTrustDeviceCount];

                for (Int32 count = 0; count < TotalTrustDeviceCount; count++)
                {
                    SelectedElementIndex = count;

                    trustdeviceList[count] = new TrustDevice();
                    trustdeviceList[count].DeviceName = GetAttributeValue("DeviceName");
                    trustdeviceList[count].DeviceMacAddress = XmlConvert.DecodeName(g_SelectedElement.Name);
                }

                IsOk = true;
            }

            return IsOk;
        }

        /// <summary>
        /// With nothing selected, the getter returns an empty string and the setter does nothing.
        /// </summary>
        public String DeviceName
        {
            get
            {
                return GetAttributeValue("DeviceName");
            }
            set
            {
                SetAttributeValue("DeviceName", value);
            }
        }

        public String MacAddress
        {
            get
            {
                return GetAttributeValue("MacAddress");
            }
            set
            {
                SetAttributeValue("MacAddress", value);
            }
        }
    }
}
