/*
 * Identifies a fiscal device on a serial port. ItsYou sends a fixed request at 115200 baud and
 * checks the reply header. It then records the device name and firmware version in the shared
 * BasePayKioskDevice.VersNo and returns the same text through about.
 */
using System.Text;
using System.IO.Ports;

namespace devices
{
    public class Felix02K : BasePayKioskDevice
    {
        public Felix02K(string pname)
            : base(pname)
        {
        }

        /// <summary>
        /// The port is opened here if it is closed, and left open. Failing to set it up or open it
        /// returns false.
        /// </summary>
        public static bool ItsYou(SerialPort sp, out string about)
        {
            byte[] v_data = new byte[] { 2, 0, 0, 165, 3, 166 }, result;
            bool res = false;
            about = string.Empty;
            try
            {
                sp.BaudRate = 115200;
                sp.DtrEnable = true;
                if (!sp.IsOpen) sp.Open();
            }
            catch
            {
                return false;
            }
            byte last_error_code; string last_error_msg;
            BasePayKioskDevice.ExecuteCommand(sp, v_data, out result, 2, out last_error_code, out last_error_msg);
            // The reply needs more than five bytes with 0 and 1 in positions 1 and 2. Only byte 4
            // equal to 0xF makes the result true.
            if (result != null && result.Length > 4 && result[1] == 0 && result[2] == 1)
            {
                res = result[4] == 0xF;
                try
                {
                    // The name runs from offset 12 and leaves out the last two bytes. The version
                    // joins BCD bytes 7, 8, 10 and 11, so 01 02 03 04 gives "1.2.34". A decoding
                    // error is swallowed, so true can come back with an empty about.
                    string name = Encoding.GetEncoding(866).GetString(result, 12, result.Length - 12 - 2);
                    string vers = string.Format("{0}.{1}.{2}{3}", FiscalHelper.BcdToInt(result[7]), FiscalHelper.BcdToInt(result[8]), FiscalHelper.BcdToInt(result[10]), FiscalHelper.BcdToInt(result[11]));
                    BasePayKioskDevice.VersNo = name + "; Версия ПО:" + vers;
                    about = BasePayKioskDevice.VersNo;
                }
                catch { }
            }
            return res;
        }
    }
}
