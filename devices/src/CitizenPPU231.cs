/*
 * Drives a serial printer. Print writes remapped text, feeds, cuts and then starts a delayed
 * status query on a background delegate. Get_State sends a ping and turns the last reply byte into
 * a PrinterStatus event. Subscribers are held in changePrinterStatusHandler, which the event
 * accessors update lock-free and the OnChangePrinterStatus property exposes directly. ItsYour is a
 * static probe that works on a raw SerialPort before any instance exists.
 */
using System;
using System.Text;
using System.Threading;
using System.IO.Ports;
using pelranix;
using devices.HardBinding;

namespace devices
{
	/// <summary>
	/// Класс отвечает за работу с принтером
	/// </summary>
	public class CitizenPPU231 :  ComPortDevice, IPrinter 
	{
        #region Поля
        /// <summary>
        /// Команда пинга
        /// </summary>
        private static byte[] PingCommand = { 0x1B, 0x76 };

        /// <summary>
        /// Time of the last accepted status check. State_Thread_Sleep uses it to allow at most one
        /// check per five seconds. It starts at construction time, so a print within five seconds
        /// of construction triggers no check.
        /// </summary>
        private DateTime last = DateTime.Now;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор для принтера
        /// </summary>
        /// <param name="pname">Имя порта</param>
        public CitizenPPU231(string pname, PortSettings settings = null)
            : base(pname, DeviceType.Printer, true)
		{
            if (settings == null)
            {
                CPort.BaudRate = 19200;
                CPort.ReadTimeout = 100;
                CPort.WriteTimeout = 300;
                CPort.DtrEnable = true;
                CPort.Parity = Parity.None;
            }
            else
                PortSettingsSetter.SetPortSettings(CPort, settings);
		}
        #endregion

        #region Publics

        /// <summary>
        /// The order is one leading byte, the remapped text, a 100 ms pause, three feeds, a cut,
        /// another pause, then an asynchronous status check. Any exception is reported as NotMount,
        /// and only if someone has subscribed. No exception reaches the caller.
        /// </summary>
        public virtual void Print(string text)
		{
            try
            {
                CPort.BaseStream.WriteByte(0x0a);
                byte[] b = Encoding.Default.GetBytes(text);
                // Convert rewrites b in place, so the bytes sent are the remapped ones, not the
                // raw Encoding.Default output.
                Convert(b);
                text = Encoding.Default.GetString(b);
                CPort.Write(b, 0, b.Length);

                Thread.Sleep(100);

                Feed();
                Feed();
                Feed();
                Cut();

                Thread.Sleep(100);

                // BeginInvoke runs State_Thread_Sleep on a pool thread, so Print returns without
                // waiting the five seconds.
                NoParam d = State_Thread_Sleep;
                d.BeginInvoke(null, null);
            }
            catch
            {
                if (changePrinterStatusHandler != null)
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
            }
		}

        private void State_Thread_Sleep()
        {
            // A call within five seconds of the previous accepted one returns at once. For
            // example, two prints 3 s apart yield a single status query, about five seconds after
            // the first.
            if (DateTime.Now.Subtract(last) < new TimeSpan(0, 0, 5))
                return;
            last = DateTime.Now;
            Thread.Sleep(5000);
            Get_State();
        }


        //Обрезка - Вызывается во время печати
        private void Cut()
        {
            // Sends one leading byte and then the two-byte cut command. Port errors are swallowed,
            // so a failed cut does not abort Print.
            try
            {
                byte[] a = new byte[2];
                a[0] = 0x1b;
                a[1] = 0x6d;
                CPort.BaseStream.WriteByte(0x0a);
                CPort.Write(a, 0, 2);
            }
            catch
            {

            }
        }

        //Протяжка - вызывается во время печати 
        public void Feed()
        {
            // Writes the three bytes one at a time through BaseStream. Unlike Cut, errors
            // propagate here, and inside Print they reach its NotMount handler.
            byte[] b = new byte[3];
            b[0] = 0x20;
            b[1] = 0x0a;
            b[2] = 0x0d;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(b[i]);
            }
        }

        /// <summary>
        /// Sends the ping twice with a 15 ms gap, waits 30 ms and reads everything buffered. Only
        /// the last byte counts, so when both pings are answered the later reply wins.
        /// </summary>
        public void Get_State()
        {
            CPort.Write(PingCommand, 0, PingCommand.Length);
            Thread.Sleep(15);
            CPort.Write(PingCommand, 0, PingCommand.Length);

            Thread.Sleep(30);

            // An empty buffer after the wait is reported as NotPaper, not NotMount.
            if (CPort.BytesToRead != 0)
            {
                byte[] reply = new byte[CPort.BytesToRead];
                CPort.Read(reply, 0, CPort.BytesToRead);

                byte status = reply[reply.Length - 1];


                // 0x00 means OK and 0xFF means not mounted; bit 2 means out of paper and bit 0
                // reports OK. Out of paper outranks the OK bit, so 0x05 gives NotPaper only.
                if (status == 0x00 && changePrinterStatusHandler != null)
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                // With no subscriber the 0xFF test falls through, but every later test also needs
                // a subscriber, so nothing is raised.
                if (status == 0xFF && changePrinterStatusHandler != null)
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    return;
                }
                int mask = status & 0x04;

                if (mask > 0 && changePrinterStatusHandler != null)
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                    return;
                }

                mask = status & 0x01;

                if (mask > 0 && changePrinterStatusHandler != null)
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
            }
            else if (changePrinterStatusHandler != null)
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
        }

        /// <summary>
        /// Remaps bytes in place: 0xC0 to 0xEF move down by 0x40, 0xF0 to 0xFF move down by 0x10,
        /// and lower bytes are left alone. Example: 0xC0 becomes 0x80 and 0xF1 becomes 0xE1. Each
        /// byte is visited once, so 0xE1 is not shifted again.
        /// </summary>
        private void Convert(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                byte letter = arr[i];

                if ((int)letter >= 0xc0 && (int)letter <= 0xdf)
                {
                    letter -= 0x40;
                    arr[i] = letter;
                }
                else if ((int)letter >= 0xe0 && (int)letter <= 0xef)
                {
                    letter -= 0x40;
                    arr[i] = letter;
                }
                else if ((int)letter >= 0xf0 && (int)letter <= 0xff)
                {
                    letter -= 0x10;
                    arr[i] = letter;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Backing delegate for status subscribers. The status code reads it, and both the event
        /// accessors and the OnChangePrinterStatus setter write it.
        /// </summary>
        private PrinterEventHandler changePrinterStatusHandler;
        public event PrinterEventHandler _OnChangePrinterStatus
        {
            // Lock-free add: combine the new handler with the current list and swap it in with
            // CompareExchange. If another thread changed the field in the meantime, the loop
            // retries with the newer list, so no subscription is lost.
            add
            {
                PrinterEventHandler cur = changePrinterStatusHandler;
                PrinterEventHandler comparand;

                do
                {
                    comparand = cur;
                    PrinterEventHandler val = (PrinterEventHandler)System.Delegate.Combine(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<PrinterEventHandler>(
                        ref changePrinterStatusHandler, val, comparand);
                }
                while (cur != comparand);
            }

            // Same retry loop as add, but it removes value instead of combining it.
            remove
            {
                PrinterEventHandler cur = changePrinterStatusHandler;
                PrinterEventHandler comparand;

                do
                {
                    comparand = cur;
                    PrinterEventHandler val = (PrinterEventHandler)System.Delegate.Remove(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<PrinterEventHandler>(
                        ref changePrinterStatusHandler, val, comparand);
                }
                while (cur != comparand);
            }
        }
        /// <summary>
        /// Print and Get_State raise events through this getter. The setter replaces every
        /// subscriber at once and bypasses the lock-free accessors.
        /// </summary>
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return changePrinterStatusHandler; }
            set { changePrinterStatusHandler = value; }
        }

        #endregion
        #region IFindMe Members

        ///<summary>
        ///Находит устройство в порте
        ///</summary>     
        ///<param name="sp">Последовательный порт</param>
        public static bool ItsYour(SerialPort sp)
        {
            // Sends a two-byte query, waits 100 ms and expects 0x01 as the first reply byte. It
            // then sends a three-byte command and accepts the port only if nothing comes back
            // within 100 ms. Any exception yields false.
            try
            {
                byte[] WriteBuffer0 = new byte[2];
                WriteBuffer0[0] = 0x1b;
                WriteBuffer0[1] = 0x76;

                sp.Write(WriteBuffer0, 0, WriteBuffer0.Length);
                System.Threading.Thread.Sleep(100);

                if (sp.BytesToRead != 0)
                {
                    byte retCode = (byte)sp.BaseStream.ReadByte();

                    if (retCode == 0x01)
                    { // Печатающее устройство найдено
                        WriteBuffer0 = new byte[3];
                        WriteBuffer0[0] = 0x1D;
                        WriteBuffer0[1] = 0x49;
                        WriteBuffer0[2] = 0x01;
                        sp.Write(WriteBuffer0, 0, WriteBuffer0.Length);
                        System.Threading.Thread.Sleep(100);

                        if (sp.BytesToRead == 0)
                        { // Принтер обнаружен
                            return true;
                        }
                    }

                }

                return false;
            }
            catch { }
            return false;
        }
        #endregion
    }
}
