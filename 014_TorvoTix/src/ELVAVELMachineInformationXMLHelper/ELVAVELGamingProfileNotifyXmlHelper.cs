/*
 * Wraps a gaming profile notification as three XML attributes, Index, Name and Size, which it
 * reads and writes through the XmlHelper base's element attribute accessors. The base class
 * decides which element those attributes belong to.
 */
using System;

namespace TorvoTix.ELVAVELMachineInformationXMLHelper
{
    public class ELVAVELGamingProfileNotifyXmlHelper : XmlHelper
    {
        public ELVAVELGamingProfileNotifyXmlHelper()
            : base()
        {
        }

        public ELVAVELGamingProfileNotifyXmlHelper(byte[] xmlArray)
            : base(xmlArray)
        {
        }

        public string ProfileIndex
        {
            set { SetAttributeValue("Index", value.ToString()); }
            get { return GetAttributeValue("Index"); }
        }

        public string ProfileName
        {
            set { SetAttributeValue("Name", value.ToString()); }
            get { return GetAttributeValue("Name"); }
        }

        public long IconSize
        {
            set { SetAttributeValue("Size", value.ToString()); }
            get
            {
                // Falls back to 0 when Size is missing, empty or not a valid long. For example,
                // "2048" returns 2048, while "12ab" or "" returns 0.
                long iconSize = 0;
                string ParseSize = GetAttributeValue("Size");
                if (string.IsNullOrEmpty(ParseSize) == false)
                {
                    long mappingSize;
                    if (long.TryParse(ParseSize, out mappingSize)) { iconSize = mappingSize; }
                }
                return iconSize;
            }
        }
    }
}
