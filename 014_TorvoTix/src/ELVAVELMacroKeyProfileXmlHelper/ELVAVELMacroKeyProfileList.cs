/*
 * Exposes a macro key profile's ProfileName and ProfileID attributes through XmlHelper's element
 * attribute accessors.
 */
namespace TorvoTix.ELVAVELMacroKeyProfileXmlHelper
{
    public sealed class ELVAVELMacroKeyProfileList : XmlHelper
    {
        public ELVAVELMacroKeyProfileList()
            : base()
        {
        }

        public ELVAVELMacroKeyProfileList(byte[] xmlArray)
            : base(xmlArray)
        {
        }

        public string ProfleName
        {
            // Values pass through as raw strings, with no parsing or defaulting.
            get { return GetAttributeValue("ProfileName"); }
            set { SetAttributeValue("ProfileName", value); }
        }

        public string ProfleID
        {
            get { return GetAttributeValue("ProfileID"); }
            set { SetAttributeValue("ProfileID", value); }
        }
    }
}
