/*
 * Combines a Header with an AppendedData80 record into one message, with the header first and the
 * appended record directly after it. Byte conversion delegates to each part's own ToBytes and
 * FromBytes. DeepCopy clones the whole object graph through binary serialization.
 */
using System;
using System.Linq;
using System.IO;

namespace IEXplorer.Entity
{
    /// <summary>
    /// Summary description for ApplicationData80.
    /// </summary>
    [Serializable]
    public class ApplicationData80
    {
        public const int SIZE = 124; //Header(36)+AppendedData80(88)
        private Header _Header;
        private AppendedData80 _AppendedData80;

        public Header Header { get { return _Header; } set { this._Header = value; } }
        public AppendedData80 AppendedData80 { get { return _AppendedData80; } set { this._AppendedData80 = value; } }

        public ApplicationData80()
        {
        }

        /// <summary>
        /// Convert the ApplicationData object to bytes array.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] reval;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);

                // A null part is skipped rather than zero-filled, so with no header the appended
                // record starts at offset 0 and the output is shorter than SIZE.
                if (this._Header != null)
                    bw.Write(this._Header.ToBytes());
                if (this._AppendedData80 != null)
                    bw.Write(this._AppendedData80.ToBytes());

                reval = ms.ToArray();
                bw.Close();
            }
            return reval;
        }

        public ApplicationData80 DeepCopy()
        {
            // BinaryFormatter needs every reachable object to be serializable, as this class and
            // AppendedData80 are marked; the result shares no references with the original.
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, this);
            ms.Seek(0, SeekOrigin.Begin);
            ApplicationData80 app2 = (ApplicationData80)bf.Deserialize(ms);

            ms.Close();

            return app2;
        }

        public String printContent()
        {
            String result = "";
            // Parts are joined with no separator between them.
            if (this._Header != null)
                result += this._Header.printContent();
            if (this._AppendedData80 != null)
                result += this._AppendedData80.printContent();
            return result;
        }

        /// <summary>
        /// Create ApplicationData80 object from bytes array.
        /// </summary>
        public static ApplicationData80 FromBytes(byte[] Buffer)
        {
            ApplicationData80 app = new ApplicationData80();
            byte[] header = new byte[Header.SIZE];
            byte[] appendedData80 = new byte[AppendedData80.SIZE];
            // Parsing is tiered by length: under Header.SIZE bytes both parts stay null, from
            // Header.SIZE up to 123 bytes only the header is filled, and 124 or more fills both;
            // extra bytes are ignored.
            if (Buffer != null && Buffer.Length >= Header.SIZE)
            {
                Array.Copy(Buffer, 0, header, 0, Header.SIZE);
                app._Header = Header.FromBytes(header);
            }
            if (Buffer != null && Buffer.Length >= ApplicationData80.SIZE)
            {
                Array.Copy(Buffer, Header.SIZE, appendedData80, 0, AppendedData80.SIZE);
                app._AppendedData80 = AppendedData80.FromBytes(appendedData80);
            }
            return app;
        }
    }
}
