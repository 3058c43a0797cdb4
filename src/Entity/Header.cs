/*
 * Holds a fixed 36-byte block as raw bytes and converts it to and from byte arrays. FromBytes
 * copies the first 36 bytes of a long enough buffer, and ToBytes writes them back through
 * Utils.BytePadding so the output is exactly 36 bytes, all zeroes when nothing was read.
 */
using System;
using System.IO;

namespace IEXplorer.Entity
{
    /// <summary>
    /// Header of ApplicationData80, kept as the 36 bytes that come.
    /// </summary>
    [Serializable]
    public class Header
    {
        public const int SIZE = 36;
        /// <summary>
        /// Stays null after the parameterless constructor or when FromBytes got a null or short
        /// buffer.
        /// </summary>
        private byte[] _Content;        //36 bytes

        public Header()
        {
        }

        public String printContent()
        {
            // Shows the bytes as dash-separated hex pairs, such as "[Header] 01-02-03-…".
            return "[Header] " + BitConverter.ToString(this.ToBytes());
        }

        /// <summary>
        /// Get the bytes of Header.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] reval;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);

                bw.Write(Utils.BytePadding(this._Content, Header.SIZE));

                reval = ms.ToArray();
                bw.Close();
            }
            return reval;
        }

        /// <summary>
        /// Create Header from bytes array.
        /// </summary>
        public static Header FromBytes(byte[] Buffer)
        {
            Header header = new Header();
            // A longer buffer is accepted and only its first 36 bytes are kept; a shorter one
            // leaves the content null.
            if (Buffer != null && Buffer.Length >= Header.SIZE)
            {
                using (MemoryStream ms = new MemoryStream(Buffer))
                {
                    BinaryReader br = new BinaryReader(ms);

                    header._Content = br.ReadBytes(Header.SIZE);
                    br.Close();
                }
            }
            return header;
        }
    }
}
