/*
 * Probes a serial port to tell whether the fiscal device on it is this model. The static ItsYou
 * sets 115200 baud and DTR, opens the port if needed and sends a fixed request frame through the
 * inherited ExecuteCommand. It then checks a type byte in the reply and, on a well-formed reply,
 * builds a name and version string. That string goes into the static VersNo and out through about.
 * The constructor only passes the port name to the base class.
 */
using System;
using System.Text;
using System.IO.Ports;
using pelranix;

namespace devices
{
    /// <summary>
    /// Фискатор FPrint03K @ pname for example COM1, COM2, COM3...
    /// </summary>
    public class FPrint03K : BasePayKioskDevice
    {
        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pname">COMport name for example COM1, COM2, COM3...</param>
        public FPrint03K(string pname) : base(pname) { }
        #endregion

        #region static
        #region ItsYou
        public static bool ItsYou(SerialPort sp, out string about)
        { 
            byte[] cBuf = new byte[] { 0x02, 0x00, 0x00, 0xA5, 0x03, 0xA6 };
            byte[] resp;
            bool Result = false;
            about = string.Empty;
            try
            {
                sp.BaudRate = 115200;
                sp.DtrEnable = true;
                // A port that is already open is reused; the baud rate and DTR set above still
                // apply to it.
                if (!sp.IsOpen)
                {
                    sp.Open();
                }
            }
            catch
            { 
                return false;
            }
            byte gukpo;
            string Descript;
            ExecuteCommand(sp, cBuf, out resp, 2, out gukpo, out Descript);
            // A null reply, or one with 4 or fewer bytes, leaves Result false and about empty.
            if ((resp != null) && (resp.Length > 4) && (resp[1] == 0x00) && (resp[2] == 0x01))
            {
                // A type byte of 31 identifies this model. A well-formed reply from another model
                // still fills about but returns false.
                Result = (resp[4] == (byte)31);
                try
                {
                    // Decodes with code page 866 from byte 12 up to the last two bytes. A reply
                    // shorter than 14 bytes gives a negative count, and the empty catch leaves
                    // about empty.
                    string name = Encoding.GetEncoding(866).GetString(resp, 12, resp.Length - 14);
                    // Formed as a.b.cd from bytes 7, 8, 10 and 11, each passed through BcdToInt;
                    // the last two values are joined with no dot between them.
                    var ver = String.Format("{0}.{1}.{2}{3}", FiscalHelper.BcdToInt(resp[7]), FiscalHelper.BcdToInt(resp[8]), FiscalHelper.BcdToInt(resp[10]), FiscalHelper.BcdToInt(resp[11]));
                    VersNo = name + "; Версия ПО:" + ver;
                    about = VersNo;
                }
                catch
                { }
            }
            return Result;
        }
        #endregion
        #endregion
    }
}
