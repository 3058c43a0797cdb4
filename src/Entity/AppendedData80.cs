/*
 * Maps an 88-byte record of device identity and IPv4 settings to and from objects, and renders it
 * as text for logging. ToBytes writes the fields in a fixed order with fixed widths, and FromBytes
 * reads them back in that same order, so both methods and SIZE must change together. The source
 * network endpoint is held only in memory and is neither written nor read by the byte methods.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;

namespace IEXplorer.Entity
{
    /// <summary>
    /// Summary description for AppendedData80.
    /// </summary>
    [Serializable]
    public class AppendedData80
    {
        /// <summary>
        /// Sum of the field widths: 4 reserved + 32 name + 3×4 addresses + 2 + 2 flags + 16 serial
        /// + 20 password = 88.
        /// </summary>
        public const int SIZE = 88;
        private byte[] _Reserved;       //4 bytes
        private String _DeviceName;     //32 bytes
        private String _IPAddress;      //ip address.
        private String _SubnetMask;     //subnet mask
        private String _GatewayAddress; //gateway address.
        private bool _DHCPEnable;       //DHCP enable, 2 bytes
        private bool _PasswordModify;   //2 bytes
        private String _SerialNumber;   //16 bytes
        private String _AdminPassword;  //20 bytes
        private IPEndPoint _fromWichNetCard;  //receive packet from which network interface.
        public byte[] Reserved { get { return _Reserved; } set { this._Reserved = value; } }
        public String DeviceName { get { return _DeviceName; } set { this._DeviceName = value; } }
        public String IPAddress { get { return _IPAddress; } set { this._IPAddress = value; } }
        public String SubnetMask { get { return _SubnetMask; } set { this._SubnetMask = value; } }
        public String GatewayAddress { get { return _GatewayAddress; } set { this._GatewayAddress = value; } }
        public bool DHCPEnable { get { return _DHCPEnable; } set { this._DHCPEnable = value; } }
        public bool PasswordModify { get { return _PasswordModify; } set { this._PasswordModify = value; } }
        public String SerialNumber { get { return _SerialNumber; } set { this._SerialNumber = value; } }
        public String AdminPassword { get { return _AdminPassword; } set { this._AdminPassword = value; } }
        public IPEndPoint fromWichNetCard { get { return _fromWichNetCard; } set { this._fromWichNetCard = value; } }

        public AppendedData80()
        {
        }

        /// <summary>
        /// Concatenates every field except Reserved into one labeled line prefixed with the class
        /// name.
        /// </summary>
        public String printContent()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("[AppendedData80] ");
            sb.Append("DeviceName:" + this._DeviceName);
            sb.Append(",IPAddress:" + this._IPAddress);
            sb.Append(",SubnetMask:" + this._SubnetMask);
            sb.Append(",GatewayAddress:" + this._GatewayAddress);
            sb.Append(",DHCPEnable:" + this._DHCPEnable);
            sb.Append(",PasswordModify:" + this._PasswordModify);
            sb.Append(",SerialNumber:" + this._SerialNumber);
            // The password text never reaches the dump: any non-empty value shows as eight
            // asterisks, and null or empty shows nothing.
            sb.Append(",AdminPassword:" + (String.IsNullOrEmpty(this._AdminPassword) ? "" : "********"));
            sb.Append(",fromWichNetCard:" + this._fromWichNetCard);
            return sb.ToString();
        }

        /// <summary>
        /// Get the bytes of AppendedData80.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] reval;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);

                bw.Write(Utils.BytePadding(this._Reserved, 4));
                bw.Write(Utils.StringToBytePadding(this._DeviceName, 32));
                if (this._IPAddress != null)
                    bw.Write(System.Net.IPAddress.Parse(_IPAddress).GetAddressBytes());
                else
                    bw.Write(new Byte[] { 0X00, 0X00, 0X00, 0X00 });
                if (this._SubnetMask != null)
                    bw.Write(System.Net.IPAddress.Parse(_SubnetMask).GetAddressBytes());
                else
                    bw.Write(new Byte[] { 0X00, 0X00, 0X00, 0X00 });
                if (this._GatewayAddress != null)
                    bw.Write(System.Net.IPAddress.Parse(_GatewayAddress).GetAddressBytes());
                else
                    bw.Write(new Byte[] { 0X00, 0X00, 0X00, 0X00 });
                // Each flag takes two bytes with the value in the second, so true writes 00 01 and
                // false writes 00 00.
                bw.Write(new Byte[] { 0X00, Convert.ToByte(this._DHCPEnable) });
                bw.Write(new Byte[] { 0X00, Convert.ToByte(this._PasswordModify) });
                bw.Write(Utils.StringToBytePadding(this._SerialNumber, 16));
                bw.Write(Utils.StringToBytePadding(this._AdminPassword, 20));

                reval = ms.ToArray();
                bw.Close();
            }
            return reval;
        }

        /// <summary>
        /// Create AppendedData80 from bytes array.
        /// </summary>
        public static AppendedData80 FromBytes(byte[] Buffer)
        {
            AppendedData80 app = new AppendedData80();
            // A null or short buffer skips parsing and returns an instance whose fields are all
            // null or false; bytes past the first 88 are ignored.
            if (Buffer != null && Buffer.Length >= AppendedData80.SIZE)
            {
                using (MemoryStream ms = new MemoryStream(Buffer))
                {
                    BinaryReader br = new BinaryReader(ms);

                    app._Reserved = br.ReadBytes(4);
                    // Decodes with the platform default encoding and strips every NUL, so both
                    // trailing padding and any embedded zero bytes disappear from the name.
                    app._DeviceName = System.Text.Encoding.Default.GetString(br.ReadBytes(32)).Replace("\0", "");
                    app._IPAddress = new System.Net.IPAddress(br.ReadBytes(4)).ToString();
                    app._SubnetMask = new System.Net.IPAddress(br.ReadBytes(4)).ToString();
                    app._GatewayAddress = new System.Net.IPAddress(br.ReadBytes(4)).ToString();

                    byte[] tem = br.ReadBytes(2);                                       //2
                    // Either byte equal to 1 sets the flag: 00 01 and 01 00 both read as true,
                    // while 00 00 or 00 02 read as false.
                    if (tem[0].Equals((byte)1) || tem[1].Equals((byte)1))               //'00 01 HMI_DCP_SETTING_VALUE_DHCP | 00 00 HMI_DCP_SETTING_VALUE_STATIC
                    {
                        app._DHCPEnable = true;
                    }
                    else
                    {
                        app._DHCPEnable = false;
                    }

                    tem = br.ReadBytes(2);                                              // 2
                    if (tem[0].Equals((byte)1) || tem[1].Equals((byte)1))
                    {
                        app._PasswordModify = true;
                    }
                    else
                    {
                        app._PasswordModify = false;
                    }
                    app._SerialNumber = System.Text.Encoding.Default.GetString(br.ReadBytes(16)).Replace("\0", "");      // 16
                    // The password is read back as plain text from its 20 bytes, with the same NUL
                    // stripping.
                    app._AdminPassword = System.Text.Encoding.Default.GetString(br.ReadBytes(20)).Replace("\0", "");      // 20
                    br.Close();
                }
            }
            return app;
        }
    }
}
