/*
 * Talks to a watchdog board over a serial port. Every command is the three bytes 'O', 'S', 'P'
 * plus one command byte, sent from a shared four-byte WriteBuffer. After each write the caller
 * waits 100 ms, and the command counts as done only if the first reply byte is 0x05. IsItYour
 * recognises the board from a text reply, and WorkCircle sends the life signal in a loop until
 * MustStop is set.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;
using ClientServer;


namespace devices
{
    public class VELRELIN1 : ComPortDevice, IWatchDog
    {
        private const uint BUFFER_LENGTH = 4;
        /// <summary>
        /// Shared by every command method; concurrent calls on one instance would overwrite each
        /// other's bytes.
        /// </summary>
        private byte[] WriteBuffer = new byte[BUFFER_LENGTH];
        private byte[] ReadBuffer = new byte[BUFFER_LENGTH];

        private bool ThreadMustBeStop;
        /// <summary>
        /// Read by WorkCircle once per loop pass; setting it to true ends the loop at its next
        /// check.
        /// </summary>
        public bool MustStop
        {
            
            get { return this.ThreadMustBeStop; }
            set { this.ThreadMustBeStop = value; }
        }
        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="pName">Имя порта</param>
        public VELRELIN1(string pName, devices.HardBinding.PortSettings settings = null)
            : base(pName, DeviceType.WDT, true)
        {

            // Without settings the port keeps whatever setup the base constructor gave it.
            if(settings != null)
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }


        }
        #endregion Constructors

        /// <summary>
        /// Поиск устройства
        /// </summary>
        /// <param name="sp">Объект с описанием порта</param>
        /// <returns>TRUE - устройство найдено. FALSE - в противном случае</returns>
        public static bool IsItYour(SerialPort sp)
        {
            bool returnValue = false;
            byte[] request = new byte[] { (byte)'O', (byte)'S', (byte)'P', 0x01 };
            sp.Write(request, 0, request.Length);
            Thread.Sleep(100);
            if (sp.BytesToRead != 0)
            {
                // The encoding is switched to ASCII before ReadExisting so the reply bytes are
                // decoded as plain text.
                sp.Encoding = System.Text.Encoding.ASCII;
                String answer = sp.ReadExisting();
                // Both substrings must be present, in any position, for the board to be
                // recognised.
                if (answer.Contains("WDT") && answer.Contains("v1.00"))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Запуск таймера watchdog
        /// </summary>
        public bool Start()
        {
            bool returnValue = false;
            WriteBuffer[0] = (byte)'O';
            WriteBuffer[1] = (byte)'S';
            WriteBuffer[2] = (byte)'P';
            WriteBuffer[3] = 0x03;
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
            Thread.Sleep(100);
            // Reads only if something arrived during the 100 ms wait, so silence returns false
            // without blocking; only one reply byte is consumed and any others stay in the input
            // buffer.
            if (CPort.BytesToRead != 0)
            {
                byte answer = (byte)CPort.BaseStream.ReadByte();
                if (answer == 0x05)
                    returnValue = true;

            }
            return returnValue;
        }
        /// <summary>
        /// Останов таймера watchdog
        /// </summary>
        public bool Stop()
        {
            bool returnValue = false;
            WriteBuffer[0] = (byte)'O';
            WriteBuffer[1] = (byte)'S';
            WriteBuffer[2] = (byte)'P';
            WriteBuffer[3] = 0x04;
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
            Thread.Sleep(100);
            if (CPort.BytesToRead != 0)
            {
                byte answer = (byte)CPort.BaseStream.ReadByte();
                if (answer == 0x05)
                    returnValue = true;

            }
            return returnValue;
        }
        /// <summary>
        /// Сигнал от ПС
        /// </summary>
        public bool Life()
        {
            bool returnValue = false;
            WriteBuffer[0] = (byte)'O';
            WriteBuffer[1] = (byte)'S';
            WriteBuffer[2] = (byte)'P';
            WriteBuffer[3] = 0x05;
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
            Thread.Sleep(100);
            if (CPort.BytesToRead != 0)
            {
                byte answer = (byte)CPort.BaseStream.ReadByte();
                if (answer == 0x05)
                    returnValue = true;

            }
            return returnValue;
        }
        /// <summary>
        /// Очистка GSM
        /// </summary>
        public bool ClearGSM()
        {
           bool returnValue = false;
            WriteBuffer[0] = (byte)'O';
            WriteBuffer[1] = (byte)'S';
            WriteBuffer[2] = (byte)'P';
            WriteBuffer[3] = 0x02;
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
            Thread.Sleep(100);
            if (CPort.BytesToRead != 0)
            {
                byte answer = (byte)CPort.BaseStream.ReadByte();
                if (answer == 0x05)
                    returnValue = true;

            }
            return returnValue;
        }
        /// <summary>
        /// Сигнал о перезапуске ПК
        /// </summary>
        public bool ResetPC()
        {
            bool returnValue = false;
            WriteBuffer[0] = (byte)'O';
            WriteBuffer[1] = (byte)'S';
            WriteBuffer[2] = (byte)'P';
            WriteBuffer[3] = 0xAE;
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
            Thread.Sleep(100);
            if (CPort.BytesToRead != 0)
            {
                byte answer = (byte)CPort.BaseStream.ReadByte();
                if (answer == 0x05)
                    returnValue = true;

            }
            return returnValue;
        }
        /// <summary>
        /// Рабочий цикл
        /// </summary>
        public void WorkCircle()
        {
            // Each pass sends Life and then sleeps 30 s, so the loop can end up to 30 s after
            // MustStop is set; Life's result is ignored. The method blocks its caller for as long
            // as it runs.
            while (!ThreadMustBeStop)
            {
                this.Life();
                Thread.Sleep(30000);
            }
        }
    }
}
