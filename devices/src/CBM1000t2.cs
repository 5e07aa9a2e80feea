/*
 * Drives a serial receipt printer through single-byte writes from a shared 256-byte WriteBuffer,
 * which each command overwrites from index 0, so commands on one instance must not run
 * concurrently. Print runs the setup sequence in Initialize, an optional buzzer, the converted
 * text, five feeds and a cut, then checks status. GetState sends a status request, reads one reply
 * byte and maps it to a text and a status event raised through the delegate field shared by the
 * event and the OnChangePrinterStatus property. IsItYour identifies the printer on a port from a
 * one-byte reply, and PrintFakeFiscal writes raw bytes followed by a feed-and-cut tail.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using pelranix;
using pelranix.Fiscal;
using ClientServer;
using devices.Protocols;


namespace devices
{
    public class CBM1000t2 : ComPortDevice, IPrinter, IFakeFiscalPrinter
    {
        /// <summary>
        /// Single delegate list behind both the _OnChangePrinterStatus event and the
        /// OnChangePrinterStatus property.
        /// </summary>
        private PrinterEventHandler onChangePrinterStatus;
        public event PrinterEventHandler _OnChangePrinterStatus
        {
            // Lock-free add: combines into a new delegate and retries with CompareExchange until
            // no other thread has replaced the field in between.
            add
            {
                PrinterEventHandler handler2;
                PrinterEventHandler handler = this.onChangePrinterStatus;
                do
                {
                    handler2 = handler;
                    PrinterEventHandler handler3 = (PrinterEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<PrinterEventHandler>(ref this.onChangePrinterStatus, handler3, handler2);
                }
                while (handler != handler2);
            }
            // Same retry loop as add, using Delegate.Remove; a handler that is not present leaves
            // the list unchanged.
            remove
            {
                PrinterEventHandler handler2;
                PrinterEventHandler handler = this.onChangePrinterStatus;
                do
                {
                    handler2 = handler;
                    PrinterEventHandler handler3 = (PrinterEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<PrinterEventHandler>(ref this.onChangePrinterStatus, handler3, handler2);
                }
                while (handler != handler2);
            }
        }
        private const uint BUFFER_LENGTH = 256;
        /// <summary>
        /// Scratch buffer for outgoing commands; each method fills its leading bytes and writes
        /// exactly that many, so older bytes beyond that count are ignored.
        /// </summary>
        private byte[] WriteBuffer = new byte[BUFFER_LENGTH];
        private byte[] ReadBuffer = new byte[BUFFER_LENGTH];

        /// <summary>
        /// The constructor sets all three flags to true and nothing in this class changes them, so
        /// Print always beeps, feeds and cuts.
        /// </summary>
        private bool _AutoBuzzer;
        private bool _AutoFeed;
        private bool _AutoCut;
        #region Constructors

        public CBM1000t2(string pName, devices.HardBinding.PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pName, devices.DeviceType.KKM, true)
        {
            this._AutoBuzzer = true;
            this._AutoFeed = true;
            this._AutoCut = true;
            // Without settings the port gets 19200 baud, DTR on and no parity.
            if (settings == null)
            {
                this.CPort.BaudRate = 19200;
                this.CPort.ReadTimeout = 500;
                this.CPort.WriteTimeout = 1000;
                this.CPort.DtrEnable = true;
                this.CPort.Parity = Parity.None;
            }
            else
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
                // The read and write timeouts are forced to 500 and 1000 ms even when settings are
                // given, overriding whatever those settings set.
                this.CPort.ReadTimeout = 500;
                this.CPort.WriteTimeout = 1000;
            }

            if (fiscalization != null)
            {
                // With fiscalization data a CitizenCTS2000_Protocol is created; without it,
                // Protocol stays null until assigned.
                this.protocol = new Protocols.CitizenCTS2000_Protocol(fiscalization);
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Событие изменения статуса принтера
        /// </summary>
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return onChangePrinterStatus; }
            // The setter replaces the whole delegate list, dropping handlers added through the
            // event.
            set { onChangePrinterStatus = value; }
        }


        #endregion Properties

        #region Device Methods

        /// <summary>
        /// Инициализация принтера
        /// </summary>
        public void Init()
        {
            this.WriteBuffer[0] = 0x1B;
            this.WriteBuffer[1] = 0x40;
            for (int ind = 0; ind < 2; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        /// <summary>
        /// Звуковой сигнал
        /// </summary>
        public void Buzzer()
        {
            this.WriteBuffer[0] = 0x1B;
            this.WriteBuffer[1] = 0x1E;
            for (int ind = 0; ind < 2; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }

        /// <summary>
        /// Перевод строки
        /// </summary>
        public void _Feed()
        {
            // Writes LF then CR, with no leading space, unlike Feed.
            this.WriteBuffer[0] = 0x0A;
            this.WriteBuffer[1] = 0x0D;
            for (int ind = 0; ind < 2; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        public void Feed()
        {
            // Writes a space, LF and CR; Print calls this five times, so a receipt gets five such
            // lines after the text.
            this.WriteBuffer[0] = 0x20;
            this.WriteBuffer[1] = 0x0A;
            this.WriteBuffer[2] =  0x0D;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }

        /// <summary>
        /// Пропечатать режущим инструментом
        /// </summary>
        public void Cut()
        {
            this.WriteBuffer[0] = 0x1D;
            this.WriteBuffer[1] = 0x56;
            this.WriteBuffer[2] = 0x01;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        public string GetState()
        {
            string result = null;
            this.WriteBuffer[0] = 0x10;
            //Транспортный код принтера
            this.WriteBuffer[1] = 0x04;
            // Приказ считывания статуса 
            this.WriteBuffer[2] = 0x04;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
            // Waits 100 ms and then checks BytesToRead instead of blocking on a read, so no
            // timeout is thrown when the printer stays silent.
            Thread.Sleep(100);
            if (this.CPort.BytesToRead != 0)
            {

                // Only the first reply byte is consumed; any further bytes stay in the input
                // buffer.
                byte numBytes = (byte)this.CPort.BaseStream.ReadByte();
                switch (numBytes)
                {
                    case 0x12:
                        result = "OK";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0x7E:
                        result = "The paper has ended";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        break;
                    // Paper near its end is still reported to subscribers as OK; only the returned
                    // text differs.
                    case 0x1E:
                        result = "The paper will be ending soon";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0xFF:
                        result = "Printer is not evaluable";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        break;
                    // Any byte other than the four listed is reported as NotMount.
                    default:
                        result = "Status unknow";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        break;
                   
                }
            }
            else
            {
                // With no reply the status text is set but no event is raised.
                result = "printer is not evaluable";
            }
            return result;
        }


        #endregion Device Methods

        #region IPrinter Members




        public void Print(string str_to_print)
        {
            // Setup errors are swallowed inside Initialize, so printing goes on even if that
            // sequence fails.
            this.Initialize();
            if (this._AutoBuzzer)
            {
                this.Buzzer();
            }
            byte[] data = System.Text.Encoding.Default.GetBytes(str_to_print);
            // Convert works in place on data, so the converted bytes are the ones written next.
            Convert(data);      // Вызов функции конвертации
            this.CPort.Write(data, 0, data.Length);
            if (this._AutoFeed)
            {
                for (int i = 0; i < 5; i++)
                {
                    this.Feed();
                }
            }
            if (_AutoCut)
            {
                this.Cut();
            }
            // Called for its status event; the returned text is discarded.
            this.GetState();
        }
        public static bool IsItYour(SerialPort sp)
        {
            // The same three bytes that SendPrinterId sends; this printer is recognised when the
            // first reply byte is 0x30.
            byte[] request = new byte[3];
            request[0] = 0x1D;
            request[1] = (byte)'I';
            request[2] = (byte)0x01;
            sp.Write(request, 0, request.Length);
            // Waits 100 ms, then reads only if something arrived, so a silent port returns false
            // without blocking.
            Thread.Sleep(100);
            if (sp.BytesToRead != 0)
            {
                byte answer = (byte)sp.BaseStream.ReadByte();
                if (answer == 0x30)
                    return true;
            }
            return false;
        }
        public void SetCodeTable()
        {
            this.WriteBuffer[0] = 0x1B;
            this.WriteBuffer[1] = 0x74;
            this.WriteBuffer[2] = 0x07;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        public void MinLineFeed()
        {
            this.WriteBuffer[0] = 0x1B;
            this.WriteBuffer[1] = 0x33;
            this.WriteBuffer[2] = 0x00;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
            // One-second pause after the line-spacing command, blocking the caller.
            Thread.Sleep(1000);
        }
        /// <summary>
        /// The first three bytes are the same command SetCodeTable sends, followed by a second
        /// three-byte command, all six written in one pass.
        /// </summary>
        public void CharacterSet()
        {
            this.WriteBuffer[0] = 0x1b;
            this.WriteBuffer[1] = 0x74;
            this.WriteBuffer[2] = 0x07;
            this.WriteBuffer[3] = 0x1b;
            this.WriteBuffer[4] = 0x21;
            this.WriteBuffer[5] = 0x00;
            for (int ind = 0; ind < 6; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        public void SetChar()
        {
            this.WriteBuffer[0] = 0x1b;
            this.WriteBuffer[1] = 0x4d;
            this.WriteBuffer[2] = 0x01;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
        }
        /// <summary>
        /// Runs Init, SetCodeTable and SetChar in that order; an exception stops the remaining
        /// steps and is swallowed, so callers never see it.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.Init();
                this.SetCodeTable();
                this.SetChar();
            }
            catch (Exception)
            {
            }
        }


        public byte SendPrinterId()
        {
            this.WriteBuffer[0] = 0x1D;
            this.WriteBuffer[1] = 0x49;
            this.WriteBuffer[2] = 0x01;
            for (int ind = 0; ind < 3; ind++)
            {
                this.CPort.BaseStream.WriteByte(this.WriteBuffer[ind]);
            }
            // After a one-second pause this reads one byte from the stream, unlike IsItYour, which
            // first checks BytesToRead.
            Thread.Sleep(1000);
            byte printerId = (byte)this.CPort.BaseStream.ReadByte();
            return printerId;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Конвертация массива символов
        /// </summary>
        /// <param name="arr">массив</param>
        private void Convert(byte[] arr)
        {
            for (int ind = 0; ind < arr.Length; ind++)
            {
                byte b = arr[ind];
                if (b >= 192 && b <= 223)
                {
                    b -= 64;
                    arr[ind] = b;
                    continue;
                }
                if (b >= 224 && b <= 239)
                {
                    b -= 64;
                    arr[ind] = b;
                    continue;
                }
                if (b >= 240 && b <= 255)
                {
                    b -= 16;
                    arr[ind] = b;
                    continue;
                }
            }

        }




        #endregion

        #region SetCustomCharsPrinter Members

        private IPrinterProtocol protocol = null;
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

        /// <summary>
        /// Передать пользовательские символы (контрольную ленту) на внешний принтер.
        /// </summary>
        /// <param name="data">Мсассив байт</param>
        public void SendCustomCharsToPrinter(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            System.Threading.Thread.Sleep(30);     
        }
        #endregion

        #region IFakeFiscalPrinter Members

        public void PrintFakeFiscal(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            // Waits 50 ms, then sends a tail of two LFs and two further commands; its last three
            // bytes match the sequence Cut sends.
            System.Threading.Thread.Sleep(50);     
            byte[] cutCommand = new byte[8] {0x0a, 0x0a, 0x1B, 0x64, 0x05, 0x1D, 0x56, 0x01 };
            CPort.Write(cutCommand, 0, cutCommand.Length); 
            // Called for its status event; the returned text is discarded.
            GetState();
        }

        #endregion
               
        #region IPrinter Members


        public void PrintBytes(byte[] data)
        {
                   
        }

        #endregion
    }



}
