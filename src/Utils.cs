/*
 * Static helpers for a Windows desktop program: locating Program Files, opening a site in the
 * registry's default browser, fixed-size byte buffers and hex parsing, turning streams and files
 * into bytes or Base64, loading comma-separated text into a DataTable, picking a local IPv4
 * address, detecting running processes, and a short ICMP ping. The methods share no state except
 * the logger and need no call order. gotoSite is the only one that calls another,
 * getDefaultBrowser. Most wrap their work in a catch that logs the stack trace and rethrows, so
 * callers still see the exception.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;
using System.Net.NetworkInformation;

using JR.Utils.GUI.Forms;
using log4net;

namespace IEXplorer
{
    public class Utils
    {
        /// <summary>
        /// Single class-wide logger that every catch block writes the stack trace to before
        /// rethrowing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Utils));

        #region ProgramFiles env
        public static string getProgramFilesPath()
        {
            try
            {
                // True when the process is 64-bit (pointer size 8) or is a 32-bit process on a
                // 64-bit OS, where PROCESSOR_ARCHITEW6432 is set; both cases return the x86
                // folder, and every other case falls through to ProgramFiles.
                if (8 == System.IntPtr.Size || (!String.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                    return System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }
            return System.Environment.GetEnvironmentVariable("ProgramFiles");
        }
        #endregion

        #region 瀏覽器行為
        //瀏覽網頁 default default browser.
        public static void gotoSite(string url)
        {
            // Called outside the try, so a registry failure here propagates to the caller without
            // being logged.
            string browser = getDefaultBrowser();

            try
            {
                // A null browser means the registry command was empty; the fallback name is
                // resolved by Process.Start like any bare executable name.
                if (browser == null)
                    browser = "IEXPLORE";

                Process.Start(browser, "http://" + url);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Only this specific error code shows the localized E0022 warning; any other
                // Win32Exception is swallowed with no message and no log.
                if (ex.ErrorCode == -2147467259)
                    FlexibleMessageBox.Show(Mainfrm.localResource.GetString("E0022"), null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;

            }

        }

        //get default browser.
        public static string getDefaultBrowser()
        {
            string browser = string.Empty;
            RegistryKey key = null;

            try
            {
                // Reads the default value of HKCR\HTTP\shell\open\command, the command line the
                // shell uses for http links, read-only.
                key = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);
                // Lower-cased with all quotes removed, so a quoted path followed by arguments
                // becomes one unquoted string.
                browser = key.GetValue(null).ToString().ToLower().Replace("\"", "");

                if (browser.Length == 0)
                    return null;

                // Not ending in "exe" means arguments follow the executable; the string is cut
                // after the last ".exe" and reduced to the bare file name. Example:
                // c:\apps\x\browser.exe -- %1 becomes c:\apps\x\browser.exe, then "browser". When
                // the value already ends in "exe" the full lower-cased path is returned instead.
                if (!browser.EndsWith("exe"))
                {
                    browser = browser.Substring(0, browser.LastIndexOf(".exe") + 4);
                    String[] spearatePath = browser.Split('\\');
                    foreach (String separateItem in spearatePath)
                    {
                        if (separateItem.EndsWith("exe"))
                        {
                            browser = separateItem.Substring(0, separateItem.LastIndexOf(".exe"));
                        }
                    }
                }
            }
            finally
            {
                // The key is closed even when reading its value throws.
                if (key != null)
                    key.Close();
            }

            return browser;
        }
        #endregion

        #region 字串轉 byte
        /// <summary>
        /// Encodes the string with Encoding.Default and truncates or zero-pads it to exactly
        /// intByteSize bytes. Example: "AB" with size 4 gives 41 42 00 00 for ASCII text. A null
        /// string yields intByteSize zero bytes.
        /// </summary>
        public static byte[] StringToBytePadding(string strInput, int intByteSize)
        {
            byte[] bytArray = new byte[1024];

            try
            {
                if (strInput != null)
                    bytArray = Encoding.Default.GetBytes(strInput);

                // Array.Resize copies into a new array when the length differs, cutting off extra
                // bytes or appending zeros.
                System.Array.Resize(ref bytArray, intByteSize);
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return bytArray;
        }

        /// <summary>
        /// Same truncate-or-zero-pad rule as StringToBytePadding, but for an existing byte array.
        /// When the length already equals intByteSize, Array.Resize leaves the reference unchanged,
        /// so the caller's own array is returned.
        /// </summary>
        public static byte[] BytePadding(byte[] bytInput, int intByteSize)
        {
            byte[] bytArray = new byte[1024];

            try
            {
                if (bytInput != null)
                    bytArray = bytInput;

                System.Array.Resize(ref bytArray, intByteSize);
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }
            return bytArray;
        }

        public static byte[] StringHexToByteArray(string hex)
        {
            // Each output byte takes two hex characters; with an odd length the last character is
            // ignored. A null hex throws here, before the try, so it is not logged.
            int NumberChars = hex.Length / 2;
            byte[] bytes = new byte[NumberChars];

            try
            {
                StringReader sr = new StringReader(hex);
                for (int i = 0; i < NumberChars; i++)
                    bytes[i] = Convert.ToByte(new string(new char[2] { (char)sr.Read(), (char)sr.Read() }), 16);

                sr.Dispose();
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return bytes;
        }
        #endregion

        #region stream 轉 byte
        /// <summary>
        /// Returns null for a null stream. Otherwise the stream must support Length and Seek; the
        /// buffer is sized to the whole length, but reading starts at the current position.
        /// </summary>
        public static byte[] StreamToBytes(Stream stream)
        {
            byte[] bytes = null;

            try
            {
                if (stream != null)
                {
                    bytes = new byte[stream.Length];

                    // The return value of Read is not checked; the buffer is returned as filled by
                    // this single call.
                    stream.Read(bytes, 0, bytes.Length);

                    // 設置當前流的位置為流的開始 
                    stream.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return bytes;
        }
        #endregion

        #region encording base 64

        //encording base 64 with file
        public static void EncodeBase64WithFile(string inputFileName, string outputFileName)
        {
            // Reads the whole input file into memory and writes its Base64 text as ASCII to
            // outputFileName, overwriting any existing file.
            FileStream fs;
            byte[] bytes;

            try
            {
                fs = new FileStream(inputFileName, FileMode.Open, FileAccess.Read);
                bytes = new byte[fs.Length];
                // The length is converted to Int32 for Read, so a file larger than Int32.MaxValue
                // bytes throws an OverflowException there.
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                fs.Close();
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            string base64String;
            try
            {
                base64String = System.Convert.ToBase64String(bytes, 0, bytes.Length);
            }
            catch (System.ArgumentNullException)
            {
                log.Error("Binary data array is null.");
                return;
            }

            try
            {
                // The false argument overwrites rather than appends; ASCII suffices because Base64
                // output uses only ASCII characters.
                StreamWriter sw = new StreamWriter(outputFileName, false, System.Text.Encoding.ASCII);
                sw.Write(base64String);
                sw.Close();
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

        }
        #endregion

        #region 讀取 csv file

        // read encording base64 csv file
        public static DataTable readEncodingBase64CsvFile(string filepath)
        {
            try
            {
                int maxColumn = 0;
                DataTable dt = new DataTable();
                using (StreamReader sr = new StreamReader(filepath, Encoding.Default))
                {
                    String line;
                    // Only the first line of the file is read. It must be Base64 of UTF-8 text
                    // whose rows are separated by CRLF; an empty first line or an empty file
                    // returns an empty table.
                    if (!String.IsNullOrEmpty(line = sr.ReadLine()))
                    {
                        byte[] base64ByteArray = System.Convert.FromBase64String(line);
                        string decodingLine = System.Text.Encoding.UTF8.GetString(base64ByteArray);

                        // Splitting on CRLF only means bare LF line endings stay inside a row.
                        // Fields are split on every comma, so quoted commas are not treated
                        // specially.
                        string[] getLines = decodingLine.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        foreach (string item in getLines)
                        {
                            string[] vals = item.Split(',');
                            // Columns are named "1", "2", … and are added whenever a row is wider
                            // than any seen before. Example: rows "a,b" then "c,d,e" create
                            // columns 1–2, then column 3; the first row holds DBNull in column 3,
                            // because it already existed when that column was added.
                            if (vals.Length > maxColumn)
                            {
                                for (; maxColumn < vals.Length; maxColumn++)
                                {
                                    DataColumn dc = new DataColumn((maxColumn + 1).ToString());
                                    dt.Columns.Add(dc);
                                }
                                maxColumn = vals.Length;
                            }
                            DataRow dr = dt.NewRow();
                            for (int j = 0; j < maxColumn; j++)
                            {
                                // Rows shorter than the current width get empty strings, not
                                // DBNull, in their trailing columns.
                                if (j >= vals.Length)
                                {
                                    dr[j] = "";
                                    continue;
                                }
                                dr[j] = vals[j];
                            }
                            dt.Rows.Add(dr);
                        }
                    }
                    return dt;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

        }



        // read csv file
        public static DataTable readCsvFile(String filepath)
        {
            try
            {
                int maxColumn = 0;
                DataTable dt = new DataTable();
                using (StreamReader sr = new StreamReader(filepath, Encoding.Default))
                {
                    String line;
                    // Same table-building rules as the Base64 reader, but each physical line of
                    // the file is one row, decoded with Encoding.Default. A blank line still adds
                    // a row whose first field is an empty string.
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] vals = line.Split(',');

                        if (vals.Length > maxColumn)
                        {
                            for (; maxColumn < vals.Length; maxColumn++)
                            {
                                DataColumn dc = new DataColumn((maxColumn + 1).ToString());
                                dt.Columns.Add(dc);
                            }
                            maxColumn = vals.Length;
                        }
                        DataRow dr = dt.NewRow();
                        for (int j = 0; j < maxColumn; j++)
                        {
                            if (j >= vals.Length)
                            {
                                dr[j] = "";
                                continue;
                            }
                            dr[j] = vals[j];
                        }
                        dt.Rows.Add(dr);
                    }
                    return dt;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }
        }
        #endregion

        #region NetWork
        // get host ip 
        public static string getHostIP()
        {
            try
            {
                IPHostEntry HostEntry = Dns.GetHostEntry(Dns.GetHostName());
                IPAddress[] IPAddressList = HostEntry.AddressList;
                String optionNetworkIPAdress = "";


                if (IPAddressList != null && IPAddressList.Length > 0)
                {
                    foreach (IPAddress item in IPAddressList)
                    {
                        // Only IPv4 addresses are considered. One starting with "192.168.1." is
                        // returned at once; otherwise the last IPv4 address in the list wins.
                        if (item.AddressFamily.Equals(System.Net.Sockets.AddressFamily.InterNetwork))
                        {
                            if (item.ToString().StartsWith("192.168.1."))
                            {
                                return item.ToString();
                            }

                            optionNetworkIPAdress = item.ToString();
                        }
                    }

                    // Returns an empty string when the host has addresses but none is IPv4. Null
                    // is returned only when the address list is null or empty.
                    return optionNetworkIPAdress;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return null;
        }

        public static string getHostIP(string segmentIP)
        {
            try
            {
                IPHostEntry HostEntry = Dns.GetHostEntry(Dns.GetHostName());
                IPAddress[] IPAddressList = HostEntry.AddressList;
                String optionNetworkIPAdress = "";


                if (IPAddressList != null && IPAddressList.Length > 0)
                {
                    foreach (IPAddress item in IPAddressList)
                    {
                        if (item.AddressFamily.Equals(System.Net.Sockets.AddressFamily.InterNetwork))
                        {
                            if (item.ToString().StartsWith(segmentIP.Substring(0, segmentIP.LastIndexOf('.') + 1)))
                            {
                                return item.ToString();
                            }

                            optionNetworkIPAdress = item.ToString();
                        }
                    }

                    // As in the parameterless overload, with no prefix match the last IPv4 seen is
                    // returned, or an empty string if there was none.
                    return optionNetworkIPAdress;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return null;
        }

        #endregion

        #region Convert Hex string to Integer string
        //Convert Hex string to Integer string, 
        public static string StringHexToInteger(string Hex)
        {
            // Maps a single hex letter A–F in either case to its decimal text. Example: "c" gives
            // "12". Any other input, such as "7", "G" or "1A", is returned unchanged.
            switch (Hex)
            {
                case "A":
                case "a":
                    return Convert.ToString(10);
                case "B":
                case "b":
                    return Convert.ToString(11);
                case "C":
                case "c":
                    return Convert.ToString(12);
                case "D":
                case "d":
                    return Convert.ToString(13);
                case "E":
                case "e":
                    return Convert.ToString(14);
                case "F":
                case "f":
                    return Convert.ToString(15);
                default:
                    return Hex;
            }
        }


        //Convert Integer string to Hex string
        public static string StringIntegerToHex(string Integer)
        {
            // Inverse of StringHexToInteger for "10" through "15" only, always returning uppercase
            // letters. Other strings are returned unchanged, and a null argument throws.
            if (Integer.Equals("10"))
                return "A";
            if (Integer.Equals("11"))
                return "B";
            if (Integer.Equals("12"))
                return "C";
            if (Integer.Equals("13"))
                return "D";
            if (Integer.Equals("14"))
                return "E";
            if (Integer.Equals("15"))
                return "F";

            return Integer;
        }
        #endregion

        #region 檢查 Application 是否執行中

        //check program is running or not.
        public static Process RunningInstance()
        {
            Process current;
            Process[] processes;
            try
            {
                current = Process.GetCurrentProcess();
                // Candidates are processes with this process's name, so copies started from
                // another exe with the same name are also examined.
                processes = Process.GetProcessesByName(current.ProcessName);
                //Loop through the running processes in with the same name 
                foreach (Process process in processes)
                {
                    //Ignore the current process 
                    if ((process.Id != current.Id) && (Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == process.MainModule.FileName))
                    {
                        //Make sure that the process is running from the exe file. 
                        return process;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }

            return null;
        }

        public static bool IsProcessRunning(string ProcessName)
        {
            try
            {
                // Returns false only when the current process reports an empty name; otherwise the
                // answer depends solely on ProcessName.
                if (String.IsNullOrEmpty(Process.GetCurrentProcess().ProcessName))
                {
                    return false;
                }

                // GetProcessesByName expects the name without the ".exe" extension. If the name
                // equals this program's own name, the current process itself counts as running.
                Process[] runningProcessArray = Process.GetProcessesByName(ProcessName);
                if (runningProcessArray != null && runningProcessArray.Length > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// 傳送 ping 功能 (use sync)
        /// </summary>
        /// <param name="ip">IP address</param>
        /// <returns>true or false</returns>
        public static bool Ping(string ip)
        {
            // Sends one synchronous echo with a one-byte payload and fragmentation disabled,
            // waiting at most 250 ms.
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;

            // Create a buffer of data to be transmitted.
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes("a");


            int intTimeout = 250;  // Wait 250 milliseconds.

            try
            {
                PingReply reply = pingSender.Send(ip, intTimeout, buffer, options);
                // Any status other than Success, including a timeout, gives false.
                return (reply.Status == IPStatus.Success);
            }
            catch (Exception)
            {
                // Any exception, such as an unresolvable host name or a null ip, also reports
                // false instead of propagating, and the finally still disposes the Ping.
                return false;
            }
            finally
            {
                pingSender.Dispose();
            }
        }
    }
}
