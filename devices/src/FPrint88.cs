/*
 * Identifies this printer on a serial port by switching the port to 115200 baud with DTR on,
 * sending one fixed request through ExecuteCommand and reading the reply. A reply whose bytes 1
 * and 2 are 0x00 and 0x01 counts as a success. A space in byte 4 marks a fiscal unit, which is
 * what ItsYou returns.
 */
using System.IO.Ports;
using System.Text;
using pelranix;
using System;

namespace devices
{
    /// <summary>
    /// Класс описывает работу с принтером Матрица. 
    /// </summary>
    public class FPrint88 : BasePayKioskDevice
    {
        public FPrint88(string pname) : base(pname)
        {

        }

        public static bool ItsYou(SerialPort sp, out String about)
        {
            byte[] cmdSoce = { 0x02, 0x00, 0x00, 0xa5, 0x03, 0xa6 };
            byte[] resp;
            bool res = false;
            about = String.Empty;

            try
            {
                sp.BaudRate = 115200;
                sp.DtrEnable = true;
                if (!sp.IsOpen)
                    sp.Open();
            }
            catch
            {
                // A port that cannot be opened is reported as not this device.
                return false;
            }

            byte errId;
            string errTxt;
            ExecuteCommand(sp, cmdSoce, out resp, 2, out errId, out errTxt);
            //Разбор ответа програмного запроса
            if (resp != null) //ответ найден
            {
                if ((resp[1] == 0x00) && (resp[2] == 0x01)) //Команда выполнена без ошибки 
                {
                    if (resp.Length > 4)
                    {
                        res = (resp[4] == 0x20); //пробел обозначает фискальный

                        try
                        {
                            // The description is code page 866 text from byte 12 up to the last
                            // two bytes. The version joins bytes 7 and 8 with dots and appends
                            // bytes 10 and 11, each decoded as BCD, and the result is stored in
                            // the static VersNo.
                            var desc = Encoding.GetEncoding(866).GetString(resp, 12, resp.Length - 14);
                            var ver = string.Format("{0}.{1}.{2}{3}", FiscalHelper.BcdToInt(resp[7]), FiscalHelper.BcdToInt(resp[8]),
                                FiscalHelper.BcdToInt(resp[10]), FiscalHelper.BcdToInt(resp[11]));

                            VersNo = desc + "; Версия ПО:" + ver;
                            about = VersNo;
                        }
                        catch { }
                    }
                }
            }

            return res;
        }
    }
}
