/*
 * 80 mm kiosk printer on the BasePayKioskDevice base. It sets its device code, applies port
 * settings only when given, and is recognized at 115200 baud. When fiscalization data is given, it
 * builds an OtherPrinter_Protocol with code page 866. PrintBytes decodes bytes with that
 * protocol's encoding and prints the resulting text.
 */
using System.Text;
using System.IO.Ports;
using devices.HardBinding;
using devices.Protocols;
using pelranix.Fiscal;

namespace devices
{
    public class PayVKP80K : BasePayKioskDevice, IFakeFiscalPrinter
    {
        private IPrinterProtocol protocol;
        public PayVKP80K(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            // The device code is set before any port settings are applied.
            DeviceCode = (byte)DeviceType.PrinterRod80mm;
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            if (fiscalization != null)
            {
                // Without fiscalization, protocol stays null, and PrintBytes then fails with a
                // NullReferenceException until Protocol is assigned.
                protocol = new OtherPrinter_Protocol(fiscalization);
                protocol.PrinterEncoding = Encoding.GetEncoding(866);
            }
        }
        public static bool ItsYou(SerialPort sp, out string about)
        {
            return BasePayKioskDevice.RecognizeDevice(sp, out about, 115200);
        }
        public IPrinterProtocol Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        public void SendCustomCharsToPrinter(byte[] data)
        {
            //Печать и пересылка пользовательских графических символов отключена для данной модели принтера
        }
        public void PrintFakeFiscal(byte[] data)
        {
            //Печать чека товара отключена для данной модели принтера
        }
        public void PrintBytes(byte[] data)
        {
            // The bytes go through the protocol's encoding and back through Print, so the printed
            // text depends on that encoding.
            string s = protocol.PrinterEncoding.GetString(data);
            Print(s);
        }
    }
}
