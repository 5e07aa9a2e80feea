/*
 * Kiosk printer model on the BasePayKioskDevice base. It is recognized at 115200 baud, with port
 * settings applied only when given. When fiscalization data is given, it builds an
 * OtherPrinter_Protocol with code page 866. Custom characters and fake fiscal receipts do nothing.
 * PrintBytes turns bytes back into text with the protocol's encoding and hands it to Print.
 */
using System.Text;
using System.IO.Ports;
using devices.HardBinding;
using pelranix.Fiscal;
using devices.Protocols;

namespace devices
{
    public class PayPPU700K : BasePayKioskDevice, IFakeFiscalPrinter
    {
        public PayPPU700K(string pname,PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            if (fiscalization != null)
            {
                // Without fiscalization, protocol stays null until Protocol is assigned.
                protocol = new OtherPrinter_Protocol(fiscalization);
                protocol.PrinterEncoding= Encoding.GetEncoding(866);
            }
        }
        public static bool ItsYou(SerialPort sp,out string about)
        {
            return BasePayKioskDevice.RecognizeDevice(sp, out about, 115200);
        }

        /// <summary>
        /// Reads and writes the useDoubleCut field that the base class provides.
        /// </summary>
        public bool UseDoubleCut { get { return useDoubleCut; } set { useDoubleCut = value; } }

        private IPrinterProtocol protocol;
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
        /// <summary>
        /// Needs protocol to be set, because its encoding decodes the bytes. Without it,
        /// protocol.PrinterEncoding throws a NullReferenceException. The data is decoded once here
        /// and then printed as text.
        /// </summary>
        public void PrintBytes(byte[] data)
        {
            var s=protocol.PrinterEncoding.GetString(data);
            Print(s);
        }
    }
}
