/*
 * Packs and unpacks a fixed 60-byte packet header. The header text comes first in UTF-16 (26
 * characters, 52 bytes), then one byte each for Command, ReplyCommand, AckType and DataType, then
 * Length as a four-byte integer. Serialize always writes Length little-endian, while Deserialize
 * checks the size and header text before filling the properties and reports success as a bool.
 */
using System;
using System.IO;
using System.Text;

namespace SelriNia
{
    public class ROGPackage
    {

        #region Header String Define
        private static string PACKAGE_HEADER = "BRIVERIA_ROG_GAMING_CENTER";
        public static byte[] PackageHeaderArray = UnicodeEncoding.Unicode.GetBytes(PACKAGE_HEADER);
        /// <summary>
        /// 52 header bytes plus 4 code bytes and 4 length bytes give 60, the minimum size that
        /// Deserialize accepts.
        /// </summary>
        public static uint PackageFieldSize = (uint) (PackageHeaderArray.Length + 8);
        #endregion

        #region Public Property
        public string Header
        {
            get { return PACKAGE_HEADER; }
        }

        public ROG_GAMING_CENTER_COMMAND Command
        {
            get;
            set;
        }

        public ROG_GAMING_CENTER_COMMAND ReplyCommand
        {
            get;
            set;
        }

        public ACKTYPE AckType
        {
            get;
            set;
        }

        public int Length
        {
            get;
            set;
        }
        public DATATYPE DataType
        {
            get;
            set;
        }

        #endregion

        #region Public Function
        public void Serialize(out byte[] requestPackage)
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                ms.Write(PackageHeaderArray, 0, PackageHeaderArray.Length);
                // Each enum keeps only its low eight bits in the packet.
                ms.WriteByte((byte) Command);
                ms.WriteByte((byte) ReplyCommand);
                ms.WriteByte((byte) AckType);
                ms.WriteByte((byte) DataType);
                // On big-endian hosts the bytes are reversed so that the wire order is always
                // little-endian; for example, 300 is written as 2C 01 00 00.
                byte[] lengthBuffer = BitConverter.GetBytes(Length);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(lengthBuffer, 0, lengthBuffer.Length);
                }
                ms.Write(lengthBuffer, 0, 4);
                requestPackage = new Byte[ms.Length];
                // GetBuffer can return more bytes than were written, so only ms.Length bytes, 60
                // here, are copied.
                Array.Copy(ms.GetBuffer(), 0, requestPackage, 0, ms.Length);
            }
            catch (Exception)
            {
                requestPackage = null;
            }
        }

        public bool Deserialize(ref byte[] ackPackage)
        {
            try
            {
                // Input that is too short, a null array (its exception is caught) or a wrong
                // header gives false and leaves the properties unchanged. Bytes beyond the first
                // 60 are ignored.
                if (ackPackage.Length >= PackageFieldSize)
                {
                    int index = PackageHeaderArray.Length;
                    if (UnicodeEncoding.Unicode.GetString(ackPackage, 0, index) == Header)
                    {
                        Command = (ROG_GAMING_CENTER_COMMAND) ackPackage[index++];
                        ReplyCommand = (ROG_GAMING_CENTER_COMMAND) ackPackage[index++];
                        AckType = (ACKTYPE) ackPackage[index++];
                        DataType = (DATATYPE) ackPackage[index++];
                        // Read in the host's byte order, which matches what Serialize writes when
                        // the host is little-endian.
                        Length = BitConverter.ToInt32(ackPackage, index);
                        index += 4;
                        return true;
                    }
                }
            }
            catch (Exception)
            {

            }
            return false;

        }

        #endregion
    }
}
