/*
 * Carries a utility notification event as two attributes, UtilityID and Argument. It uses the
 * base's root-level attribute accessors rather than the per-element ones.
 */
namespace TorvoTix.ELVAVELMacroKeyProfileXmlHelper
{
    public sealed class ELVAVELUtilityNotifyEventXmlHelper : XmlHelper
    {
        public ELVAVELUtilityNotifyEventXmlHelper()
            : base()
        {
        }

        public ELVAVELUtilityNotifyEventXmlHelper(byte[] xmlArray)
            : base(xmlArray)
        {
        }

        public string UtilityID
        {
            // Returns whatever string the base gives for the root attribute; nothing is parsed
            // here.
            get { return GetRootAttributeValue("UtilityID"); }
            set { SetRootAttributeValue("UtilityID", value); }
        }

        public string Argument
        {
            get { return GetRootAttributeValue("Argument"); }
            set { SetRootAttributeValue("Argument", value); }
        }
    }
}
