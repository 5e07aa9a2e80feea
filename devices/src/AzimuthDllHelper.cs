/*
 * Wraps the functions of the native Azimuth.dll library in static methods for a printer: opening
 * and closing the port, reading serial and device numbers, printing free text, cutting and reading
 * status. A query such as GetSerialNum or GetFiscalNums leaves its answer inside the library as
 * numbered fields. Those fields are then read back with GetFldsCount and GetFldStr, so a field
 * read only makes sense after the query that filled it. Where the code checks a result, it treats
 * 0 as success.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace devices
{
    internal class AzimuthDllHelper
    {
        [DllImport("Azimuth.dll", CharSet = CharSet.Ansi)]
        static extern int OpenDLL(String OpName, String Psw, String DevName, int FlagOem);
        [DllImport("Azimuth.dll", CharSet = CharSet.Ansi)]
        static extern int OpenDLLPlus(String OpName, String Psw, String DevName, String Baudrate, int FlagOem);

        [DllImport("Azimuth.dll")]
        static extern int CloseDLL();

        [DllImport("Azimuth.dll")]
        static extern int GetStatusPlus();

        [DllImport("Azimuth.dll")]
        static extern int GetSerialNum();

        [DllImport("Azimuth.dll")]
        static extern int GetFldsCount();

        [DllImport("Azimuth.dll", CharSet = CharSet.Ansi)]
        static extern String GetFldStr(byte Num, [MarshalAs(UnmanagedType.LPStr)] string Field);

        [DllImport("Azimuth.dll")]
        static extern int OpenFDoc();

        [DllImport("Azimuth.dll")]
        static extern int PrintFDoc([MarshalAs(UnmanagedType.LPStr)] string Information, Int32 Len);

        [DllImport("Azimuth.dll")]
        static extern int FreeDoc([MarshalAs(UnmanagedType.LPStr)] string Information, Int32 Len);

        [DllImport("Azimuth.dll")]
        static extern int FreeDocCut();

        [DllImport("Azimuth.dll")]
        static extern int FreeDocCutPlus(int Count);

        [DllImport("Azimuth.dll")]
        static extern int GetFiscalNums();

        [DllImport("Azimuth.dll")]
        static extern int GetStatus();

        [DllImport("Azimuth.dll")]
        static extern int GetStatusNum(int Num);

        [DllImport("Azimuth.dll")]
        static extern long GetLastDllError();


        /// <summary>
        /// The default rate of 9600 goes through OpenDLL, which takes no rate. Any other rate is
        /// passed as decimal text to OpenDLLPlus, so 19200 becomes "19200". Both calls use a fixed
        /// operator name and flag 0.
        /// </summary>
        public static int OpenPort(string Password, string PortName, int BaudRate = 9600)
        {

            if (BaudRate == 9600)
                return OpenDLL("Иванов", Password, PortName, 0);
            else
                return OpenDLLPlus("Иванов", Password, PortName, BaudRate.ToString(), 0);
        }

        public static int ClosePort()
        {
          return   CloseDLL();
        }


        /// <summary>
        /// serial stays empty unless the query returns 0 and the answer holds exactly six fields,
        /// in which case field 5 is read. The DLL's result code is returned either way, so a return
        /// of 0 with an empty serial means the answer had another field count.
        /// </summary>
        public static int GetSerialNumber(out string serial)
        {
            serial=String.Empty;
            int res = GetSerialNum();
            if (res == 0)
            {
                if (6 == GetFldsCount())
                {
                    string temp=String.Empty;
                    serial=GetFldStr(5, temp);
                   
                }
            }
            return res;
        }

        /// <summary>
        /// On result 0, fields 5 and 6 of the GetFiscalNums answer become device and soft.
        /// Otherwise both stay empty, false is returned and the DLL code is dropped.
        /// </summary>
        public static bool GetDeviceInfo(out string device, out string soft)
        {
            device=soft=String.Empty;
            
            int res;
            string a, b;
            res = GetFiscalNums();
            if (res == 0)
            {
                a = String.Empty;
                b = String.Empty;
                device = GetFldStr(5, a);
                soft = GetFldStr(6, b);

                return true;
            }
            return false;
        }

        public static int GetFieldsCount()
        {
            return GetFldsCount();
        }

        /// <summary>
        /// The text is encoded in code page 866 and two 0x1B bytes are appended. The bytes are then
        /// turned back into a string with the default encoding before the call, and the length
        /// passed is that string's character count.
        /// </summary>
        public static int Print(string text)
        {
            byte[] ignore={0x1b, 0x1b};
            byte[] macText = System.Text.Encoding.GetEncoding(866).GetBytes(text).Concat(ignore).ToArray();

            text = System.Text.Encoding.Default.GetString(macText);
            int res = FreeDoc(text, text.Length);
            return res;
        }

        public static int FeedAndCut(int count)
        {
            return FreeDocCutPlus(10);
        }

        public static int GetLastState()
        {
            return GetStatus();
        }

        public static long GetLastError()
        {
            return GetLastDllError();
        }

        /// <summary>
        /// Bits are tested in a fixed order and the first match wins: byte 5 bit 0x40 gives
        /// NotPaper, byte 5 bit 0x08 gives NearendPaper, byte 2 bit 0x08 gives NotMount, and
        /// anything else gives OK. For example, byte 5 = 0x48 gives NotPaper.
        /// </summary>
        public static PrinterStatus AnalizeLastState()
        {
            int res1 = GetStatusNum(2);
            int res2 = GetStatusNum(5);

            if ((res2 & 0x40) > 0)
                return PrinterStatus.NotPaper;
            if ((res2 & 0x8) > 0)
                return PrinterStatus.NearendPaper;
            if ((res1 & 0x8) > 0)
                return PrinterStatus.NotMount;

            return PrinterStatus.OK;  
        }
    }
}
