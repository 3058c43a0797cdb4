/*
 * Exercises Utils: writing and reading base64-encoded and plain CSV files into DataTables, finding
 * the default browser from the registry, picking a host IPv4 address, pinging, padding bytes,
 * converting hex, reading streams and finding processes. Several tests change or read machine
 * state, such as a registry value under HKEY_CLASSES_ROOT, the network interfaces and the log4net
 * file appender, so they depend on the machine they run on.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using log4net;
using log4net.Appender;
using log4net.Config;
using Microsoft.Win32;
using Xunit;

namespace IEXplorer.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Writes the text to a new temporary file; the file is left on disk.
        /// </summary>
        private static string TempFile(string content)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        private static DataTable ReadEncoded(string csv)
        {
            string encoded = Path.GetTempFileName();
            // Encodes the plain CSV into a second temporary file, which is then decoded and
            // parsed.
            Utils.EncodeBase64WithFile(TempFile(csv), encoded);
            return Utils.readEncodingBase64CsvFile(encoded);
        }

        private static object[][] Rows(DataTable dt)
        {
            // Turns each row into its ItemArray so whole tables compare as nested arrays.
            return dt.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
        }

        [Fact]
        public void ParameterFileReadsBackAsWritten()
        {
            string csv = "IES-1,192.0.2.10\r\nIES-2,192.0.2.11";
            object[][] expected = { new object[] { "IES-1", "192.0.2.10" }, new object[] { "IES-2", "192.0.2.11" } };

            string encoded = Path.GetTempFileName();
            Utils.EncodeBase64WithFile(TempFile(csv), encoded);
            Assert.Equal(expected, Rows(Utils.readEncodingBase64CsvFile(encoded)));
            string plain = TempFile(csv);
            Assert.Equal(expected, Rows(Utils.readCsvFile(plain)));

            // Both files are let go once read, so they can be written again.
            File.WriteAllText(encoded, "");
            File.WriteAllText(plain, "");
        }

        [Fact]
        public void CsvRowsOfDifferingWidthsArePadded()
        {
            // Rows of 1, 3 and 2 fields give three columns named "1" to "3" by the widest row; the
            // short first row gets DBNull, while the third row gets an empty string.
            string csv = "a\r\nb,c,d\r\ne,f";
            object[][] expected = {
                new object[] { "a", DBNull.Value, DBNull.Value },
                new object[] { "b", "c", "d" },
                new object[] { "e", "f", "" },
            };

            DataTable dt = ReadEncoded(csv);
            Assert.Equal(new[] { "1", "2", "3" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(expected, Rows(dt));
            Assert.Equal(expected, Rows(Utils.readCsvFile(TempFile(csv))));
        }

        [Fact]
        public void Base64FileSplitsRowsOnCrlfOnly()
        {
            object[][] expected = { new object[] { "a", "b\nc" }, new object[] { "", "" } };
            // A lone "\n" stays inside the field "b\nc", and the trailing CRLF yields a last row
            // of two empty strings.
            Assert.Equal(expected, Rows(ReadEncoded("a,b\nc\r\n")));
        }

        [Theory]
        [InlineData("\"C:\\Program Files\\Web\\Browser.EXE\"", "c:\\program files\\web\\browser.exe")]
        [InlineData("\"C:\\Program Files\\Web\\Browser.exe\" -osint -url \"%1\"", "browser")]
        [InlineData("", null)]
        public void DefaultBrowserComesFromTheRegistry(string command, string expected)
        {
            // Opens or creates the key, needing write access to HKEY_CLASSES_ROOT; the default
            // value is restored in finally, or removed if none existed, and DeleteValue with false
            // does not throw when it is absent.
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("HTTP\\shell\\open\\command"))
            {
                object saved = key.GetValue(null);
                try
                {
                    key.SetValue(null, command);
                    Assert.Equal(expected, Utils.getDefaultBrowser());
                }
                finally
                {
                    if (saved != null)
                        key.SetValue(null, saved);
                    else
                        key.DeleteValue("", false);
                }
            }
        }

        [Fact]
        public void HostNetworkIsThisMachines()
        {
            // Collects the IPv4 unicast addresses of every interface of this machine.
            string[] own = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address).Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.ToString()).ToArray();

            string host = Utils.getHostIP();
            Assert.Contains(host, own);
            string segment = host.Substring(0, host.LastIndexOf('.') + 1);
            string inSegment = Utils.getHostIP(segment + "250");
            Assert.StartsWith(segment, inSegment);
            Assert.Contains(inSegment, own);

            Assert.True(Utils.Ping("127.0.0.1"));
            // A label longer than DNS allows cannot resolve, and no query leaves the machine.
            Assert.False(Utils.Ping(new string('a', 64) + ".invalid"));
        }

        [Fact]
        public void BytePaddingCutsOrFillsWithZeroes()
        {
            // Strings and arrays are cut to the size or filled with zero bytes; null gives all
            // zeroes.
            Assert.Equal(new byte[] { 0x41, 0x42, 0, 0 }, Utils.StringToBytePadding("AB", 4));
            Assert.Equal(new byte[] { 0x41, 0x42 }, Utils.StringToBytePadding("ABCD", 2));
            Assert.Equal(new byte[3], Utils.StringToBytePadding(null, 3));
            Assert.Equal(new byte[] { 1, 2, 0 }, Utils.BytePadding(new byte[] { 1, 2 }, 3));
            Assert.Equal(new byte[] { 1 }, Utils.BytePadding(new byte[] { 1, 2 }, 1));
            Assert.Equal(new byte[2], Utils.BytePadding(null, 2));
        }

        [Fact]
        public void NegativeSizeThrowsAndIsLogged()
        {
            // Loads log4net.xml from the test output directory; Single requires exactly one file
            // appender, whose file must grow when the exception is logged.
            XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.xml")));
            FileAppender appender = LogManager.GetRepository().GetAppenders().OfType<FileAppender>().Single();
            long before = new FileInfo(appender.File).Length;

            // ThrowsAny also accepts types derived from ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => Utils.StringToBytePadding("AB", -1));

            Assert.True(new FileInfo(appender.File).Length > before);
            LogManager.ResetConfiguration();
        }

        [Fact]
        public void HexStringsConvert()
        {
            Assert.Equal(new byte[] { 0xFF, 0x10 }, Utils.StringHexToByteArray("ff10"));
            // With an odd number of digits the last one is dropped: "0A1" gives one byte, 0x0A.
            Assert.Equal(new byte[] { 0x0A }, Utils.StringHexToByteArray("0A1"));
            // Null fails with a NullReferenceException, and non-hex digits with a FormatException.
            Assert.Throws<NullReferenceException>(() => Utils.StringHexToByteArray(null));
            Assert.Throws<FormatException>(() => Utils.StringHexToByteArray("zz"));

            // Both conversions work on strings: hex "b" gives "11", and decimal "12" gives
            // upper-case "C".
            Assert.Equal("11", Utils.StringHexToInteger("b"));
            Assert.Equal("15", Utils.StringHexToInteger("F"));
            Assert.Equal("7", Utils.StringHexToInteger("7"));
            Assert.Equal("C", Utils.StringIntegerToHex("12"));
            Assert.Equal("9", Utils.StringIntegerToHex("9"));
        }

        [Fact]
        public void StreamToBytesReadsAndRewinds()
        {
            MemoryStream stream = new MemoryStream(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, Utils.StreamToBytes(stream));
            // After reading, the stream is back at position 0, so it can be read again.
            Assert.Equal(0, stream.Position);
            Assert.Null(Utils.StreamToBytes(null));
        }

        [Fact]
        public void OwnProcessIsRunning()
        {
            // The test runner's own process name must be found.
            Assert.True(Utils.IsProcessRunning(Process.GetCurrentProcess().ProcessName));
        }
    }
}
