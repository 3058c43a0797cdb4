/*
 * Checks the fixed-size byte records of the Entity namespace: each record written with ToBytes
 * must read back the same through FromBytes, and the size of its output must match its SIZE
 * constant. Further cases cover the deep copy and password masking of ApplicationData80, two-byte
 * flags read as true when either byte is set, buffers too short to parse, and the zero bytes
 * written for unset or overlong values.
 */
using System.Linq;
using System.Net;
using IEXplorer.Entity;
using Xunit;

namespace IEXplorer.Tests
{
    public class EntityTests
    {
        /// <summary>
        /// Builds a full record whose header bytes run 1, 2, …, 36, so the header's printed text
        /// and position in the output can be recognised.
        /// </summary>
        private static ApplicationData80 DiscoveryRecord()
        {
            ApplicationData80 app = new ApplicationData80();
            app.Header = Header.FromBytes(Enumerable.Range(1, Header.SIZE).Select(i => (byte)i).ToArray());
            app.AppendedData80 = new AppendedData80
            {
                DeviceName = "IES-Switch",
                IPAddress = "192.0.2.10",
                SubnetMask = "255.255.255.0",
                GatewayAddress = "192.0.2.1",
                DHCPEnable = true,
                PasswordModify = true,
                SerialNumber = "SN0001",
                AdminPassword = "secret",
            };
            return app;
        }

        [Fact]
        public void DiscoveryRecordRoundTripsThroughBytes()
        {
            byte[] bytes = DiscoveryRecord().ToBytes();
            // The whole record has a fixed length, whatever the lengths of the strings put in.
            Assert.Equal(ApplicationData80.SIZE, bytes.Length);

            ApplicationData80 back = ApplicationData80.FromBytes(bytes);
            // The header must occupy the first Header.SIZE bytes of the record, ahead of the
            // appended data.
            Assert.Equal(bytes.Take(Header.SIZE), back.Header.ToBytes());
            AppendedData80 data = back.AppendedData80;
            Assert.Equal("IES-Switch", data.DeviceName);
            Assert.Equal("192.0.2.10", data.IPAddress);
            Assert.Equal("255.255.255.0", data.SubnetMask);
            Assert.Equal("192.0.2.1", data.GatewayAddress);
            Assert.True(data.DHCPEnable);
            Assert.True(data.PasswordModify);
            Assert.Equal("SN0001", data.SerialNumber);
            Assert.Equal("secret", data.AdminPassword);
            Assert.Contains("[AppendedData80] DeviceName:IES-Switch", back.printContent());
        }

        [Fact]
        public void DiscoveryRecordDeepCopiesAndMasksThePassword()
        {
            ApplicationData80 app = DiscoveryRecord();
            // The endpoint is compared on its own below, so the deep copy must carry it as well as
            // the byte fields.
            app.AppendedData80.fromWichNetCard = new IPEndPoint(System.Net.IPAddress.Parse("127.0.0.1"), 5000);

            ApplicationData80 copy = app.DeepCopy();
            // NotSame proves the copy holds a new AppendedData80 object rather than a shared
            // reference.
            Assert.NotSame(app.AppendedData80, copy.AppendedData80);
            Assert.Equal(app.ToBytes(), copy.ToBytes());
            Assert.Equal(app.AppendedData80.fromWichNetCard, copy.AppendedData80.fromWichNetCard);

            string content = copy.printContent();
            Assert.StartsWith("[Header] 01-02-03", content);
            Assert.Contains("[AppendedData80] DeviceName:IES-Switch", content);
            // The printed text shows the password as eight asterisks and never the plain value.
            Assert.Contains("AdminPassword:********", content);
            Assert.DoesNotContain("secret", content);
        }

        [Fact]
        public void NetworkSettingsRecordRoundTripsThroughBytes()
        {
            // Each reserved array holds distinct values, so any field read from a shifted offset
            // fails the comparisons below.
            DeviceNetworkConfig config = new DeviceNetworkConfig
            {
                modflag = new byte[] { 1, 2, 3, 4 },
                DevName = "DVP-PLC",
                DevIP = "192.0.2.20",
                Netmask = "255.255.0.0",
                Gateway = "192.0.2.254",
                Reserved2 = new byte[] { 5, 6, 7, 8 },
                Reserved3 = new byte[] { 9, 10, 11, 12 },
                Reserved4 = new byte[] { 13, 14 },
                DHCPEn = true,
                Reserved5 = new byte[] { 15, 16 },
            };
            byte[] bytes = config.ToBytes();
            Assert.Equal(DeviceNetworkConfig.SIZE, bytes.Length);

            DeviceNetworkConfig back = DeviceNetworkConfig.FromBytes(bytes);
            Assert.Equal(config.modflag, back.modflag);
            Assert.Equal("DVP-PLC", back.DevName);
            Assert.Equal("192.0.2.20", back.DevIP);
            Assert.Equal("255.255.0.0", back.Netmask);
            Assert.Equal("192.0.2.254", back.Gateway);
            Assert.Equal(config.Reserved2, back.Reserved2);
            Assert.Equal(config.Reserved3, back.Reserved3);
            Assert.Equal(config.Reserved4, back.Reserved4);
            Assert.True(back.DHCPEn);
            Assert.Equal(config.Reserved5, back.Reserved5);
        }

        [Theory]
        [InlineData(0, 1, true)]
        [InlineData(1, 0, true)]
        [InlineData(0, 0, false)]
        public void FlagsAreReadFromEitherOfTheirTwoBytes(byte first, byte second, bool expected)
        {
            byte[] discovery = new byte[AppendedData80.SIZE];
            // Offsets 48 and 49 hold the DHCP flag of the discovery record and 50 and 51 the
            // password flag; with (0,1) or (1,0) the flag is true, with (0,0) false.
            discovery[48] = first; discovery[49] = second;      // DHCP
            discovery[50] = first; discovery[51] = second;      // password modify
            AppendedData80 data = AppendedData80.FromBytes(discovery);
            Assert.Equal(expected, data.DHCPEnable);
            Assert.Equal(expected, data.PasswordModify);

            byte[] settings = new byte[DeviceNetworkConfig.SIZE];
            // In the settings record the DHCP flag sits at offsets 58 and 59.
            settings[58] = first; settings[59] = second;
            Assert.Equal(expected, DeviceNetworkConfig.FromBytes(settings).DHCPEn);
        }

        [Fact]
        public void ShortBuffersGiveEmptyRecords()
        {
            // A buffer one byte short of SIZE leaves the record unparsed, so string fields stay
            // null.
            Assert.Null(AppendedData80.FromBytes(new byte[AppendedData80.SIZE - 1]).DeviceName);
            Assert.Null(DeviceNetworkConfig.FromBytes(new byte[DeviceNetworkConfig.SIZE - 1]).DevName);
            // A null buffer gives a header whose output is 36 zero bytes.
            Assert.Equal(new byte[Header.SIZE], Header.FromBytes(null).ToBytes());

            // One byte short of the full record still parses the header, but the appended data
            // stays null; shorter than the header leaves both null.
            ApplicationData80 headerOnly = ApplicationData80.FromBytes(new byte[ApplicationData80.SIZE - 1]);
            Assert.NotNull(headerOnly.Header);
            Assert.Null(headerOnly.AppendedData80);
            Assert.Null(ApplicationData80.FromBytes(new byte[Header.SIZE - 1]).Header);
        }

        [Fact]
        public void MissingValuesAreZeroesAndLongNamesAreCut()
        {
            // Records with nothing set write all zero bytes.
            Assert.Equal(new byte[AppendedData80.SIZE], new AppendedData80().ToBytes());
            Assert.Equal(new byte[DeviceNetworkConfig.SIZE], new DeviceNetworkConfig().ToBytes());

            // A 40-character name reads back cut to 32 characters and a 20-character serial to 16,
            // the widths of those fields.
            AppendedData80 data = new AppendedData80 { DeviceName = new string('N', 40), SerialNumber = new string('S', 20) };
            AppendedData80 back = AppendedData80.FromBytes(data.ToBytes());
            Assert.Equal(new string('N', 32), back.DeviceName);
            Assert.Equal(new string('S', 16), back.SerialNumber);
            Assert.Equal("0.0.0.0", back.IPAddress);
        }
    }
}
