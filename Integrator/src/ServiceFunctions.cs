/*
 * Static helpers around Win32 calls for the terminal machine. They cover shutdown and reboot after
 * enabling the shutdown privilege on the process token, locking the workstation, and setting the
 * system clock from a server time. They also set a time zone built from a registry entry, read the
 * Flash Player version, and cut a day's log file down to a time window. SetTime first passes the
 * server time through WinterTime, which removes any difference between the current local offset
 * and the offset on a fixed January day. Most helpers swallow errors and return "Unknown", an
 * empty string or the raw Win32 result instead of throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using pelranix;
using System.Diagnostics;

namespace Integrator
{
    class ServiceFunctions
    {
        #region поля класса

        #region структура TimeZoneInformation

        /// <summary>
        /// Sequential layout with eight 16-bit fields in this exact order matches the Win32
        /// SYSTEMTIME that is passed by reference; reordering fields would scramble the marshalled
        /// time.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        /// <summary>
        /// Mirrors the Win32 TIME_ZONE_INFORMATION; both names are marshalled inline as fixed
        /// 32-character UTF-16 buffers, so longer names are cut.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct TimeZoneInformation
        {
            /// <summary>
            /// Bias is in minutes, with UTC = local time + bias.
            /// </summary>
            public int bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string standardName;
            public SYSTEMTIME standardDate;
            public int standardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string daylightName;
            public SYSTEMTIME daylightDate;
            public int daylightBias;
        }
        #endregion

        internal const int SE_PRIVILEGE_ENABLED = 0x00000002;
        internal const int TOKEN_QUERY = 0x00000008;
        internal const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;

        internal const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        /// <summary>
        /// A one-entry token privilege list; Pack = 1 keeps Count, Luid and Attr back to back in
        /// the 16-byte layout that AdjustTokenPrivileges reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }
        #endregion

        #region DLL Import

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern void GetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint SetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 GetTimeZoneInformation(out TimeZoneInformation lpTimeZoneInformation);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetTimeZoneInformation(ref TimeZoneInformation lpTimeZoneInformation);

        #region Выключение, перезагрузка компьютера.

        /// <summary>
        /// Binds InitiateSystemShutdown, whose five parameters match this signature.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown")]
        private static extern int InitiateSystemShutdown(string lpMachineName, string lpMessage, int dwTimeout, bool bForceAppsClosed, bool bRebootAfterShutdown);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev,
           IntPtr relen);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);
        #endregion


        [DllImport("user32.dll")]
        static extern bool LockWorkStation();

        #region GetActiveWindow
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        #endregion

        #region GetWindowThreadProcessId
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out Int32 lpdwProcessId);
        #endregion




        #endregion

        #region ShutDown and Reboot


        /// <summary>
        /// Opens the current process token with adjust and query rights, looks up the local id of
        /// SeShutdownPrivilege and enables it. If OpenProcessToken fails, nothing is changed and
        /// the method returns silently.
        /// </summary>
        private static void SetPriv()
        {

            TokPriv1Luid tp;
            IntPtr hproc = IntPtr.Zero;

            if (OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref hproc) == true)
            {
                tp.Count = 1;
                tp.Attr = SE_PRIVILEGE_ENABLED;

                // Luid must be assigned before it is passed by ref to LookupPrivilegeValue, which
                // overwrites it.
                tp.Luid = 0;
                LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid);
                // A zero length and null previous-state pointers mean the earlier privilege state
                // is not returned.
                AdjustTokenPrivileges(hproc, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }


        /// <summary>
        /// Enables the privilege and then asks for shutdown of the local machine (null name) with
        /// no message and zero timeout. RSh true reboots and false powers off, Force closes
        /// applications without asking, and the Win32 result is returned, nonzero on success.
        /// </summary>
        public static int Halt( Boolean RSh,Boolean Force)
        {
            SetPriv();

            int iRes;



            iRes = InitiateSystemShutdown(null, null, 0, Force, RSh);

            return iRes;
        }

        /// <summary>
        /// Returns 1 when LockWorkStation reports success and 0 otherwise.
        /// </summary>
        public static int Lock()
        {
            if (LockWorkStation())
                return 1;
            return 0;
        }

        #endregion

        #region Время и дата
        /// <summary>
        /// Measures the local UTC offset on a fixed January day and the offset now, then shifts the
        /// input by their difference. Example: January offset +3h, current offset +4h, input 12:00
        /// gives 12:00 + (3h - 4h) = 11:00. With equal offsets the input is returned unchanged.
        /// </summary>
        private static DateTime WinterTime(DateTime currentDateTime)
        {
            DateTime d = new DateTime(2000,1,1);
            TimeSpan serverOffset = d.Subtract(d.ToUniversalTime());
            DateTime today = DateTime.Now;

            TimeSpan currentOffset = today.Subtract(today.ToUniversalTime());

            // The zz format writes the current offset in hours with sign, such as +03.
            pelranix.Logs.AddMessageToLog(string.Format("Текущий часовой пояс системы: GMT{0:zz}", today));
            
            if (currentOffset != serverOffset)
                pelranix.Logs.AddMessageToLog("Внимание! На компьютере выставлено летнее время. Производим коррекцию часов.");

            return currentDateTime.AddTicks(serverOffset.Ticks - currentOffset.Ticks);
        }

        public static void SetTime(DateTime serverDateTime)
        {
            // The adjusted time's fields are copied below without any UTC conversion, so
            // SetSystemTime, which takes UTC, receives them as they stand.
            serverDateTime = WinterTime(serverDateTime);

            SYSTEMTIME systemTime = new SYSTEMTIME();
            // Reading the current system time first fills wDayOfWeek; every other field is
            // overwritten below, and the SetSystemTime result is not checked.
            GetSystemTime(ref systemTime);


            systemTime.wMilliseconds = (UInt16)serverDateTime.Millisecond;

            systemTime.wSecond = (UInt16)serverDateTime.Second;

            systemTime.wMinute = (UInt16)serverDateTime.Minute;

            systemTime.wHour = (UInt16)serverDateTime.Hour;

            systemTime.wDay = (UInt16)serverDateTime.Day;

            systemTime.wMonth = (UInt16)serverDateTime.Month;

            systemTime.wYear = (UInt16)serverDateTime.Year;

            SetSystemTime(ref systemTime);
        }

        private static System.TimeZone CurrentTimeZone
        {
            get { return System.TimeZone.CurrentTimeZone; }
        }

        /// <summary>
        /// Walks the registry Time Zones subkeys and takes the first whose name contains "Russian",
        /// copying its standard and daylight names. Bias is read from the first four bytes of TZI
        /// minus 60, which puts local time one hour further ahead. Example: a stored bias of -180
        /// becomes -240. The standard and daylight dates stay zeroed.
        /// </summary>
        private static TimeZoneInformation GetRussianTimeZone()
        {
            TimeZoneInformation currentTimeZone = new TimeZoneInformation();
            Microsoft.Win32.RegistryKey tzLocalMachineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Time Zones");
            foreach (string timeZoneName in tzLocalMachineKey.GetSubKeyNames())
            {
                if (timeZoneName.Contains("Russian"))
                {
                    Microsoft.Win32.RegistryKey tzKey = tzLocalMachineKey.OpenSubKey(timeZoneName);

                    currentTimeZone.standardName = tzKey.GetValue("Std").ToString();
                    currentTimeZone.daylightName = tzKey.GetValue("Dlt").ToString();
                    byte[] tzi = (byte[])tzKey.GetValue("TZI");
                    currentTimeZone.bias = BitConverter.ToInt32(tzi, 0) - 60;

                    return currentTimeZone;
                }
            }


            // When no subkey matches, the struct comes back with null names and zero bias.
            return currentTimeZone;
        }

        /// <summary>
        /// Applies the registry-derived zone from GetRussianTimeZone and returns the Win32 success
        /// flag.
        /// </summary>
        public static bool SetTimeZone()
        {
            var rusTimeZone = GetRussianTimeZone();
            var result = SetTimeZoneInformation(ref rusTimeZone);
            return result;
        }

        private static int GetTimeZone(TimeZoneInformation tzi)
        {
            return GetTimeZoneInformation(out tzi);
        }
        #endregion

        /// <summary>
        /// Builds "v." plus the product version of the Flash uninstaller under the system
        /// directory. A missing file also ends in "Unknown": ver stays null, reading ProductVersion
        /// throws, and the catch below swallows it.
        /// </summary>
        public static string GetFlashPlayerVersion()
        {
            try
            {
                string flashfile = Environment.SystemDirectory + "\\Macromed\\Flash\\uninstall_activeX.exe";
                FileVersionInfo ver = null;

                if (File.Exists(flashfile))
                {
                    ver = FileVersionInfo.GetVersionInfo(flashfile);
                    if (ver == null)
                        return "Unknown";
                }

                return "v." + ver.ProductVersion;
            }
            catch
            { }

            return "Unknown";
        }

        /// <summary>
        /// Returns the lines of the day's log file whose bracketed time falls between TimeFrom and
        /// TimeTo inclusive, each followed by &lt;br /&gt;. It returns an empty string when the
        /// directory or file is missing or on any error.
        /// </summary>
        public static string GetLogs(DateTime Date, DateTime TimeFrom, DateTime TimeTo)
        {
            string Result = string.Empty;
            try
            {
               
               
                // The relative Logs path resolves against the process working directory.
                if (!Directory.Exists("Logs"))
                    return Result;

                string[] Files = Directory.GetFiles("Logs");

                // Only the date part of Date is kept so it can equal the date parsed from a file
                // name, which has no time.
                Date = Date.Date;

                string smallfilename = string.Empty;
                string filename = string.Empty;
                string mainfilename = string.Empty;
                DateTime dt = DateTime.MinValue;

                bool isfileexist = false;
                foreach (string file in Files)
                {
                    mainfilename = file;
                    // Dashes become dots before parsing, so a name in dd-MM-yyyy form is parsed as
                    // dd.MM.yyyy under the current culture; names that fail to parse are skipped
                    // by the empty catch.
                    smallfilename = Path.GetFileNameWithoutExtension(file).Replace('-', '.');
                    try
                    {
                        dt = Convert.ToDateTime(smallfilename);
                    
                        // The first file whose parsed date matches wins and ends the search.
                        if (dt == Date)
                        {
                            filename = mainfilename;
                            isfileexist = true;
                            break;
                        }
                    }
                    catch
                    { 
                    }
                }

                if (!isfileexist)
                    return string.Empty;

                // Encoding.Default reads the file in the system's default code page.
                using (StreamReader sr = new StreamReader(filename, Encoding.Default))
                {
                    string line = string.Empty;

                    // Peek returns -1 at end of stream, which ends the loop.
                    while (sr.Peek() > 0)
                    {
                        line = sr.ReadLine();
                        // Splitting on both brackets puts the first bracketed text at index 1.
                        // Example: "[10:15:00] Started" gives "", "10:15:00" and " Started", so
                        // three parts pass the check.
                        string[] words = line.Split(new char[] { '[', ']' });
                        if (words.Count() > 2)
                        {
                            try
                            {
                                // The file's date is joined to the bracketed time, so TimeFrom and
                                // TimeTo must carry the same date for any line to match; lines
                                // whose time fails to parse are skipped.
                                string lineTime = dt.Date.ToShortDateString() + " " + words[1];
                                DateTime time = Convert.ToDateTime(lineTime);
                                if (time >= TimeFrom && time <= TimeTo)
                                {
                                    Result += line;
                                    Result += @"<br />";
                                }
                            }
                            catch
                            {   
                            }
                        }
                    }
                }

                
            }
            catch 
            { }

            return Result;
        }
    }
}
