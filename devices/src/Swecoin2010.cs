/*
 * Drives a receipt printer over the serial port with raw byte commands. Construction applies
 * optional settings and sends the initialize command. Print writes a CRLF, then the text with a
 * trailing line, then the cut byte, and finally queries status. CheckStatus sends a three-byte
 * status request, waits 100 ms and maps the last byte received to a PrinterStatus raised through
 * OnChangePrinterStatus. ItsYour probes an unknown port with the same request.
 */
using pelranix;
using devices.HardBinding;
using System.IO.Ports;
using System;
using System.Text;

namespace devices
{
    public class Swecoin2010 : ComPortDevice, IPrinter
    {
        /// <summary>
        /// событие об изменении статуса принтера
        /// </summary>
        public event PrinterEventHandler _OnChangePrinterStatus;

        public Swecoin2010(string pName, PortSettings settings = null)
            : base(pName, DeviceType.printer, true)
        {
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            Init();
        }

        /// <summary>
        /// Reads and writes the same delegate the event uses, so assigning it replaces every
        /// handler added with +=.
        /// </summary>
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return _OnChangePrinterStatus; }
            set { _OnChangePrinterStatus = value; }
        }

        /// <summary>
        /// Pads the text with a leading CRLF and a trailing line, then cuts and reads the status.
        /// </summary>
        public void Print(string text)
        {
            byte[] newLine = new byte[2];
            newLine[0] = Convert.ToByte(13);
            newLine[1] = Convert.ToByte(10);
            CPort.Write(newLine, 0, newLine.Length);

            text = text + System.Environment.NewLine + "   ";
            var subMessage = System.Text.Encoding.Default.GetBytes(text);
            CPort.Write(subMessage, 0, subMessage.Length);
            Cut();
            // Each print ends with a status query, so OnChangePrinterStatus fires after every
            // print that gets an answer.
            CheckStatus();
        }
        public void CheckStatus()
        {
            byte[] cmdStatus = new byte[3] {
                byte.Parse("1B",System.Globalization.NumberStyles.AllowHexSpecifier),
                byte.Parse("05",System.Globalization.NumberStyles.AllowHexSpecifier),
                byte.Parse("01",System.Globalization.NumberStyles.AllowHexSpecifier)
            };
            // The status is read 100 ms after the request, so the printer has time to answer. If
            // nothing has arrived by then, no event is raised.
            CPort.Write(cmdStatus, 0, cmdStatus.Length);
            System.Threading.Thread.Sleep(100);
            try
            {
                // Only the last byte is the status: when more arrived, all but the last are read
                // into a scratch buffer first.
                if (CPort.BytesToRead != 0)
                {
                    if (CPort.BytesToRead > 1)
                    {
                        byte[] buf = new byte[255];
                        CPort.Read(buf, 0, CPort.BytesToRead - 1);
                    }
                    // чтение статуса
                    byte statusPrnt = (byte)CPort.ReadByte();
                    //FF-Модуль отсутствует или не работает
                    //08-Замятие бумаги
                    //04-Не открыта крышка
                    //03-Рулон бумаги заканчивается
                    //02-Рулон бумаги заканчивается
                    //00-OK
                    bool OkSt = false;
                    // Mapping: 2 and 3 give NotPaper, 4 and 255 give NotMount, and 8 gives
                    // PaperJam; any other byte, 0 included, gives OK. Each branch checks the event
                    // for null, so nothing is raised without a handler.
                    if (statusPrnt == 3 && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        OkSt = true;
                    }
                    if (statusPrnt == 8 && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.PaperJam));
                        OkSt = true;
                    }
                    if (statusPrnt == 255 && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        OkSt = true;
                    }
                    if (statusPrnt == 4 && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        OkSt = true;
                    }
                    if (statusPrnt == 2 && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        OkSt = true;
                    }                    
                    if (!OkSt && _OnChangePrinterStatus != null)
                    {
                        OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs from the constructor, so the initialize command reaches the printer before the
        /// first print.
        /// </summary>
        private void Init()
        {
            byte[] prefix = new byte[2];
            prefix[0] = Convert.ToByte(27);
            prefix[1] = Convert.ToByte(64); //инициализация
            CPort.Write(prefix, 0, prefix.Length);
        }
        private void Cut()
        {
            byte[] prefix = new byte[1];
            prefix[0] = Convert.ToByte(30); //CUT
            CPort.Write(prefix, 0, prefix.Length);
        }
        /// <summary>
        /// Sends the same status request to a port the caller has already configured and opened,
        /// then waits 100 ms. Any reply, whatever its content, counts as this printer, and the
        /// reply bytes are left unread in the buffer.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            byte[] cmdStatus = new byte[3] {
                byte.Parse("1B",System.Globalization.NumberStyles.AllowHexSpecifier),
                byte.Parse("05",System.Globalization.NumberStyles.AllowHexSpecifier),
                byte.Parse("01",System.Globalization.NumberStyles.AllowHexSpecifier)
            };
            sp.Write(cmdStatus, 0, cmdStatus.Length);
            System.Threading.Thread.Sleep(100);
            if (sp.BytesToRead != 0)
            {
                return true;
            }
            return false;

        }
    }
}
