using System.Text;
using System.IO.Ports;

namespace devices
{
    public class FPrint02K : BasePayKioskDevice
    {
        public FPrint02K(string pname)
            : base(pname)
        { }
        /// <summary>
        /// Sets 115200 baud and asks for device info; the reply is accepted when bytes 1 and 2 are
        /// 0x00 and 0x01 and byte 4 equals 30. Version text starts at offset 12 and excludes the
        /// last two bytes.
        /// </summary>
        public static bool ItsYou(SerialPort sp, out string about)
        {
            byte[] cmd = new byte[] { 0x02, 0x00, 0x00, 0xA5, 0x03, 0xA6 };
            byte[] res;
            bool ret = false;

            about = string.Empty;
            try
            {
                sp.BaudRate = 115200;
                sp.DtrEnable = true;
                if (!sp.IsOpen)
                    sp.Open();
            }
            catch { return false; }

            byte status;
            string statusStr;
            BasePayKioskDevice.ExecuteCommand(sp, cmd, out res, 2, out status, out statusStr);

            if (res != null && res.Length > 4 && res[1] == 0x00 && res[2] == 0x01)
            {
                ret = res[4] == 30;
                try
                {
                    string vers = Encoding.GetEncoding(866).GetString(res, 12, res.Length - 14);
                    string verp = string.Format("{0}.{1}.{2}{3}", FiscalHelper.BcdToInt(res[7]), FiscalHelper.BcdToInt(res[8]), FiscalHelper.BcdToInt(res[10]), FiscalHelper.BcdToInt(res[11]));
                    VersNo = vers + "; Версия ПО:" + verp;
                    about = VersNo;
                }
                catch { }
            }
            return ret;
        }
    }
}
