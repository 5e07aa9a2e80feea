/*
 * Reads key codes from a pin pad on a serial port. The constructor opens the port. Activate sends
 * two setup frames and subscribes to DataReceived. Each single-byte arrival is then passed to
 * onDataReceived subscribers. A static flag lets only one instance in the process complete
 * Activate until that instance is disposed. PortIsExists is a separate static check that only
 * opens and closes a port.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using pelranix;

namespace devices.PinPad
{
    public class PinPadKeyboard : IDisposable
    {
        #region fields and properties

        /// <summary>
        /// Static: while an activated instance is not disposed, others skip setup and never
        /// subscribe to DataReceived.
        /// </summary>
        private static bool alreadyActivate = false;
        /// <summary>
        /// True only on the instance whose Activate set the static flag. Dispose relies on this so
        /// that only that instance clears the flag.
        /// </summary>
        private bool activated = false;
        private SerialPort SPort { get; set; }

        #endregion

        #region Events
        private Action<int> _onDataReceived;
        public event Action<int> onDataReceived
        {
            // CompareExchange installs the combined delegate only if the field still holds the
            // list it was built from. Otherwise the loop retries, so concurrent subscriptions are
            // not lost. Remove follows the same loop.
            add
            {
                Action<int> cur = _onDataReceived;
                Action<int> comparand;

                do
                {
                    comparand = cur;
                    Action<int> val = (Action<int>)System.Delegate.Combine(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<Action<int>>(
                        ref _onDataReceived, val, comparand);
                }
                while (cur != comparand);
            }

            remove
            {
                Action<int> cur = _onDataReceived;
                Action<int> comparand;

                do
                {
                    comparand = cur;
                    Action<int> val = (Action<int>)System.Delegate.Remove(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<Action<int>>(
                        ref _onDataReceived, val, comparand);
                }
                while (cur != comparand);
            }
        }
        #endregion


        #region Public Methods 

        /// <summary>
        /// Opens the port at once at 9600 baud, 8 data bits, no parity, one stop bit, with RTS and
        /// DTR on. A missing or busy port makes the constructor throw.
        /// </summary>
        public PinPadKeyboard(string portName)
        {
            this.SPort = new SerialPort(portName);
            this.SPort.BaudRate = 9600;
            this.SPort.Parity = Parity.None;
            this.SPort.StopBits = StopBits.One;
            this.SPort.DataBits = 8;

            this.SPort.RtsEnable = true;
            this.SPort.DtrEnable = true;
            this.SPort.Open();
        }


        public void Activate()
        {
            //блокируем на всякий случай одновременную инициализацию
            if(!alreadyActivate)
            {
                //0x02 - STX
                byte[] address = new byte[] { 0x02, 0x30, 0x30, 0x34, 0x35, 0x30, 0x33, 0x35, 0x03, 0x33, 0x34 }; //0005
                
                //0x02 - STX
                byte[] enable = new byte[] { 0x02, 0x30, 0x30, 0x34, 0x35, 0x30, 0x33, 0x33, 0x03, 0x33, 0x32 }; //0003

                //сначала говорим, что адрес - 0005
                this.SPort.Write(address, 0, address.Length);

                System.Threading.Thread.Sleep(100);
                // Each frame is followed by a 100 ms wait and ReadExisting. This drops whatever
                // arrived, so none of it can later reach DataReceivedHandler as a key code.
                this.SPort.ReadExisting();

                //включаем
                this.SPort.Write(enable, 0, enable.Length);

                System.Threading.Thread.Sleep(100);
                this.SPort.ReadExisting();

                //подписываемся на получение кодов нажатия

                this.SPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);

                // The flags are set only after subscribing. If a write above throws, neither flag
                // changes and a later Activate can retry.
                alreadyActivate = true;
                activated = true;
            }
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // The static flag is cleared only by the activating instance. Disposing an instance
            // that never activated leaves another instance's activation in place.
            if (this.SPort != null)
            {
                SPort.Close();
                SPort.Dispose();
            }
            if (activated)
            {
                activated = false;
                alreadyActivate = false;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// обработчик получения данных с COM порта
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread, not the caller's. Whatever is buffered is
            // read at once, and only data that encodes to exactly one byte is forwarded, so two
            // keys read together are dropped.
            SerialPort sp = (SerialPort)sender;   
            
            //читаем коды нажатия клавиш
            string indata = sp.ReadExisting();

            //если кто-то хочет, что получить сообщение о нажатии кнопки
            if (this._onDataReceived != null)
            {
                //преобразуем в байты и отправляем наружу
                byte[] OutByte = Encoding.Default.GetBytes(indata);
                if(OutByte != null && OutByte.Length == 1)
                    this._onDataReceived(OutByte[0]);
            }
        }

        #endregion


        #region static methods

        /// <summary>
        /// Метод проверяет есть ли устройство на указанном порту
        /// </summary>
        /// <param name="portName">Имя порта</param>
        /// <returns>Да/нет</returns>
        public static bool PortIsExists(string portName)
        {
            // Returns true whenever the port can be opened. No bytes are exchanged, so true does
            // not prove a pin pad is attached. A failed close still returns true, after a second
            // 200 ms wait and Dispose.
            try
            {
                SerialPort SPort = new SerialPort(portName);
                SPort.Open();

                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(200));

                try
                {
                    SPort.Close();
                    SPort.Dispose();
                }
                catch
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(200));
                    SPort.Dispose();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion


    }
}
