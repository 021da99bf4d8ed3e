/*
 * Encrypts and decrypts, in place, each child of the single top-level element of an XmlDocument,
 * using XML Encryption with a TripleDES key built from a mode name. Each child element is swapped
 * for an EncryptedData element, or swapped back. Callers create one instance per document and mode
 * name, call EncryptAll or DecryptAll, and then Clear. The same mode name must be used for both
 * directions.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace TorvoTix
{
    internal class TrippleDESDocumentEncryption
    {
        // The XmlDocument to Encrypt.
        protected XmlDocument docValue;

        // The TripleDES algorithm used to encrypt it.
        protected TripleDES algValue = new TripleDESCryptoServiceProvider();

        // The combination value for generate Override Mode TripleDES key.
        private static string KeyFormate = "{0}_ENCRYPTION_KEY_FORMAT_PLACEHOLDER_VALUE";

        /// <summary>
        /// Doc is held by reference, not copied, so EncryptAll and DecryptAll change the caller's
        /// document.
        /// </summary>
        public TrippleDESDocumentEncryption(XmlDocument Doc, string NBModeName)
        {
            docValue = Doc;
            string CurKeyFormat = string.Format(KeyFormate, NBModeName);
            // The formatted string must be at least 31 characters long, or Substring throws. Its
            // first 24 ASCII bytes form the 192-bit key.
            algValue.Key = Encoding.ASCII.GetBytes(CurKeyFormat.Substring(0, 24));
            // Eight bytes starting at index 23 form the IV, which matches the 8-byte TripleDES
            // block.
            algValue.IV = Encoding.ASCII.GetBytes(CurKeyFormat.Substring(23, 8));
        }

        public void Clear()
        {
            // Call this only after the document work is finished, since it clears the algorithm's
            // key material.
            if (algValue != null)
                algValue.Clear();
        }

        public bool EncryptAll()
        {
            bool IsEncrypt = false;
            XmlNode NBModeNode = null;
            // Any document with more than one top-level node, such as an XML declaration or
            // comment next to the root, gives false here and nothing is encrypted.
            if ((docValue != null) && (docValue.ChildNodes.Count == 1))
                NBModeNode = docValue.ChildNodes[0];

            if (NBModeNode != null)
            {
                // Indexing stays valid because each child is replaced at its own position.
                for (int i = 0; i < NBModeNode.ChildNodes.Count; i++)
                    Encrypt(NBModeNode.ChildNodes[i]);

                IsEncrypt = true;
            }
            return IsEncrypt;
        }

        public bool EncryptAllWithSave(string SavePath)
        {
            bool IsEncrypt = false;
            XmlNode NBModeNode = null;
            XmlDocument CloneNodeDoc = null;

            if ((docValue != null) && (docValue.ChildNodes.Count == 1))
            {
                // Works on a deep clone, so docValue keeps its plaintext children after the save.
                CloneNodeDoc = (XmlDocument)docValue.CloneNode(true);
                NBModeNode = CloneNodeDoc.ChildNodes[0];
            }

            if ((NBModeNode != null) && (CloneNodeDoc != null))
            {
                for (int i = 0; i < NBModeNode.ChildNodes.Count; i++)
                    Encrypt(NBModeNode.ChildNodes[i]);

                CloneNodeDoc.Save(SavePath);
                IsEncrypt = true;
            }
            return IsEncrypt;
        }

        /// <summary>
        /// Element must be an XmlElement, because the cast returns null for text or comment nodes.
        /// The whole element, not just its content, is encrypted.
        /// </summary>
        public void Encrypt(XmlNode Element)
        {
            XmlElement EncryptElement = Element as XmlElement;
            EncryptedXml eXml = new EncryptedXml(docValue);
            // Encrypt the element using the symmetric key.

            byte[] encryptedElement = eXml.EncryptData(EncryptElement, algValue, false);

            // Construct an EncryptedData object and populate
            // it with the desired encryption information.
            System.Security.Cryptography.Xml.EncryptedData edElement = new System.Security.Cryptography.Xml.EncryptedData();
            // The Type marks the element as a whole element, so decryption restores it as a
            // complete element.
            edElement.Type = EncryptedXml.XmlEncElementUrl;
            edElement.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncTripleDESUrl);
            edElement.CipherData = new CipherData();
            edElement.CipherData.CipherValue = encryptedElement;

            // Replace the element from the original XmlDocument
            // object with the EncryptedData element.
            EncryptedXml.ReplaceElement(EncryptElement, edElement, false);
        }

        public bool DecryptAll()
        {
            bool IsDecrypt = false;
            XmlNode NBModeNode = null;
            if ((docValue != null) && (docValue.ChildNodes.Count == 1))
                NBModeNode = docValue.ChildNodes[0];

            if (NBModeNode != null)
            {
                for (int i = 0; i < NBModeNode.ChildNodes.Count; i++)
                    Decrypt(NBModeNode.ChildNodes[i]);

                IsDecrypt = true;
            }
            return IsDecrypt;
        }

        /// <summary>
        /// Decrypts every child and returns the last one whose name matches after decryption, or
        /// null if none matches.
        /// </summary>
        public XmlElement Decrypt(string ElementName)
        {
            XmlElement DecryptElement = null;
            XmlNode NBModeNode = null;
            if ((docValue != null) && (docValue.ChildNodes.Count == 1))
                NBModeNode = docValue.ChildNodes[0];

            if (NBModeNode != null)
            {
                for (int i = 0; i < NBModeNode.ChildNodes.Count; i++)
                {
                    Decrypt(NBModeNode.ChildNodes[i]);
                    // ChildNodes[i] is read again after Decrypt so the comparison sees the
                    // replacement node.
                    if (NBModeNode.ChildNodes[i].Name == ElementName)
                        DecryptElement = NBModeNode.ChildNodes[i] as XmlElement;
                }
            }
            return DecryptElement;
        }

        public void Decrypt(XmlNode Element)
        {
            // Non-element nodes are skipped. An element that is not valid EncryptedData makes
            // LoadXml throw, and the exception reaches the caller.
            XmlElement DecryptElement = Element as XmlElement;
            if (DecryptElement != null)
            {
                System.Security.Cryptography.Xml.EncryptedData edElement = new System.Security.Cryptography.Xml.EncryptedData();
                edElement.LoadXml(DecryptElement);
                EncryptedXml exml = new EncryptedXml();
                byte[] rgbOutput = exml.DecryptData(edElement, algValue);
                exml.ReplaceData(DecryptElement, rgbOutput);
            }
        }
    }
}
