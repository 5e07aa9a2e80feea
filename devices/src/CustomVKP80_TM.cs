using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using devices.HardBinding;

namespace devices
{
    /// <summary>
    /// Принтер Custom VKP80 для чеков Туркменистана: обычный текст и чек из заголовков,
    /// строк "название .... значение" и подвала. Команды ESC/POS в кодировке 866.
    /// </summary>
    public class CustomVKP80_TM : ComPortDevice, IPrinter
    {
        /// <summary>
        /// Ширина строки шрифта A на ленте 80 мм
        /// </summary>
        private const int WIDTH = 48;

        private static readonly byte[] INIT = { 0x1B, 0x40, 0x1B, 0x74, 0x11 };
        private static readonly byte[] CUT_AND_EJECT = { 0x0A, 0x0A, 0x0A, 0x1B, 0x69, 0x1D, 0x65, 0x03, 0x07 };
        private readonly Encoding enc = Encoding.GetEncoding(866);

        public CustomVKP80_TM(string pName, PortSettings settings = null)
            : base(pName, DeviceType.Printer, true)
        {
            CPort.BaudRate = 9600;
            CPort.Parity = Parity.None;
            CPort.DtrEnable = true;
            if (settings != null)
                PortSettingsSetter.SetPortSettings(CPort, settings);
        }

        public PrinterEventHandler OnChangePrinterStatus { get; set; }

        public void Print(string text)
        {
            Send(INIT, enc.GetBytes(text), CUT_AND_EJECT);
        }

        /// <summary>
        /// Заголовки по центру (первый - двойной высоты и ширины), строки деталей с названием
        /// слева и значением справа, подвал по центру
        /// </summary>
        public void Print_TM(string header1, string header2, string footer, Dictionary<string, string> details)
        {
            var body = new List<byte[]>
            {
                INIT,
                new byte[] { 0x1B, 0x61, 1, 0x1B, 0x21, 0x38 }, enc.GetBytes(header1 + "\n"),
                new byte[] { 0x1B, 0x21, 0x08 }, enc.GetBytes(header2 + "\n"),
                new byte[] { 0x1B, 0x21, 0x00, 0x1B, 0x61, 0 }
            };
            foreach (var d in details)
            {
                int gap = System.Math.Max(1, WIDTH - d.Key.Length - d.Value.Length);
                body.Add(enc.GetBytes(d.Key + new string(' ', gap) + d.Value + "\n"));
            }
            body.Add(new byte[] { 0x1B, 0x61, 1 });
            body.Add(enc.GetBytes(footer + "\n"));
            body.Add(CUT_AND_EJECT);
            Send(body.ToArray());
        }

        private void Send(params byte[][] parts)
        {
            var data = parts.SelectMany(p => p).ToArray();
            CPort.Write(data, 0, data.Length);
        }
    }
}
