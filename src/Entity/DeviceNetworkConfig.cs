/*
 * Maps a 62-byte network configuration block to and from an object. The block holds a flag field,
 * device name, IPv4 address, netmask, gateway, reserved runs and a DHCP switch. ToBytes and
 * FromBytes walk the same fixed sequence of widths, so any change to one needs the matching change
 * in the other and in SIZE. Reserved runs are kept as raw bytes by FromBytes and passed back
 * through the padding helper by ToBytes.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;

namespace IEXplorer.Entity
{
	/// <summary>
	/// Summary description for DeviceNetworkConfig.
	/// </summary>
	public class DeviceNetworkConfig
	{
        /// <summary>
        /// Sum of the widths: 4 + 32 + 3×4 addresses + 4 + 4 + 2 + 2 DHCP + 2 = 62.
        /// </summary>
        public const int SIZE = 62;
        private byte[] _modflag;    //4
        private String _DevName;    //32
        private String _DevIP;      //4
        private String _Netmask;    //4
        private String _Gateway;    //4
        private byte[] _Reserved2;  //4
        private byte[] _Reserved3;  //4
        private byte[] _Reserved4;  //2
        private bool _DHCPEn;       //2
        private byte[] _Reserved5;  //2

        public byte[] modflag { get { return _modflag; } set { this._modflag = value; } }
        public String DevName { get { return _DevName; } set { this._DevName = value; } }
        public String DevIP { get { return _DevIP; } set { this._DevIP = value; } }
        public String Netmask { get { return _Netmask; } set { this._Netmask = value; } }
        public String Gateway { get { return _Gateway; } set { this._Gateway = value; } }
        public byte[] Reserved2 { get { return _Reserved2; } set { this._Reserved2 = value; } }
        public byte[] Reserved3 { get { return _Reserved3; } set { this._Reserved3 = value; } }
        public byte[] Reserved4 { get { return _Reserved4; } set { this._Reserved4 = value; } }
        public bool DHCPEn { get { return _DHCPEn; } set { this._DHCPEn = value; } }
        public byte[] Reserved5 { get { return _Reserved5; } set { this._Reserved5 = value; } }

        public DeviceNetworkConfig()
        {
        }

        /// <summary>
        /// Get bytes of DeviceNetworkConfig.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] reval;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);

                bw.Write(Utils.BytePadding(this._modflag, 4));
                bw.Write(Utils.StringToBytePadding(this._DevName, 32));
                // Unlike the null-only checks in AppendedData80, both null and empty text write
                // four zero bytes here; other text must parse as an address, or IPAddress.Parse
                // throws FormatException.
                if (!String.IsNullOrEmpty(this._DevIP))
                    bw.Write(IPAddress.Parse(this._DevIP).GetAddressBytes());
                else
                    bw.Write(new byte[4]);
                if (!String.IsNullOrEmpty(this._Netmask))
                    bw.Write(IPAddress.Parse(this._Netmask).GetAddressBytes());
                else
                    bw.Write(new byte[4]);
                if (!String.IsNullOrEmpty(this._Gateway))
                    bw.Write(IPAddress.Parse(this._Gateway).GetAddressBytes());
                else
                    bw.Write(new byte[4]);
                bw.Write(Utils.BytePadding(this._Reserved2, 4));
                bw.Write(Utils.BytePadding(this._Reserved3, 4));
                bw.Write(Utils.BytePadding(this._Reserved4, 2));
                // The DHCP switch is two bytes with the value last, so true gives 00 01 and false
                // gives 00 00.
                bw.Write(
                    new byte[] { 0, Convert.ToByte(this._DHCPEn) }
                    );
                bw.Write(Utils.BytePadding(this._Reserved5, 2));

                reval = ms.ToArray();
                bw.Close();
            }
            return reval;
        }
        /// <summary>
        /// Create DeviceNetworkConfig from bytes.
        /// </summary>
        public static DeviceNetworkConfig FromBytes(byte[] Buffer)
        {
            DeviceNetworkConfig app = new DeviceNetworkConfig();
            // Null input, or input shorter than 62 bytes, yields an instance whose fields are all
            // null or false; bytes beyond 62 are never read.
            if (Buffer != null && Buffer.Length >= DeviceNetworkConfig.SIZE)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Buffer))
                {
                    System.IO.BinaryReader br = new System.IO.BinaryReader(ms);

                    app._modflag = br.ReadBytes(4);                                                     //4
                    // Decodes with the default encoding and removes every NUL, so padding does not
                    // appear in the name.
                    app._DevName = System.Text.Encoding.Default.GetString(br.ReadBytes(32)).Replace("\0", "");         //32
                    app._DevIP = new IPAddress(br.ReadBytes(4)).ToString();
                    app._Netmask = new IPAddress(br.ReadBytes(4)).ToString();
                    app._Gateway = new IPAddress(br.ReadBytes(4)).ToString();
                    app._Reserved2 = br.ReadBytes(4);                                                   //4
                    app._Reserved3 = br.ReadBytes(4);                                                   //4
                    app._Reserved4 = br.ReadBytes(2);                                                   //2
                    byte[] tem = br.ReadBytes(2);                                                       //2
                    // A 1 in either byte counts as enabled, so 01 00 reads as true even though
                    // ToBytes only writes 00 01 or 00 00; any other values read as false.
                    if (tem[0].Equals((byte)1) || tem[1].Equals((byte)1))                               //'00 01   HMI_DCP_SETTING_VALUE_DHCP  | 00 00  HMI_DCP_SETTING_VALUE_STATIC
                    {
                        app._DHCPEn = true;
                    }
                    else
                    {
                        app._DHCPEn = false;
                    }
                    // These last two bytes end at offset 62, matching SIZE.
                    app._Reserved5 = br.ReadBytes(2);                                                   //2
                    br.Close();
                }
            }
            return app;
        }
	}
}
