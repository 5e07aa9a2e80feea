using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace devices
{
    public class KP312 : ComPortDevice, IPrinter
    {
        #region Implementation of IMyPrinter

        public event PrinterEventHandler _OnChangePrinterStatus;
        #region Константы для печати
        // Команды для печати
        private byte[] cmd_init = new byte[] { 0x18 };
        private byte[] cmd_cut = new byte[] { 0x1B, 0x69 };
        private byte[] cmd_feed = new byte[] { 0x1B, 0x4A, 0x9F };
        private byte[] cmd_print = new byte[] { 0x0A };
        private byte[] cmd_status = new byte[] { 0x1B, 0x76 };
        #endregion
        // Конструктор класса
        public KP312(string pName, devices.HardBinding.PortSettings settings = null)
            : base(pName, DeviceType.Printer)
        {
            // Without settings the port runs at 115200 baud, no parity, and a parity error byte is
            // replaced with 1.
            if (settings == null)
            {
                // Parity 'None', Baud rate 115200, DataBits #8, StopBits #1, FlowControl 'None',ParityReplace ref='True'.
                CPort.Parity = Parity.None;
                CPort.BaudRate = 115200;
                CPort.ParityReplace = 1;
            } else
            {
				//0.37 COM-port Settings in KAZ v.2
                devices.HardBinding.PortSettingsSetter.SetPortSettings(CPort, settings);                         
            }

           // Timeouts are set on BaseStream because all writes in this class go through it rather
           // than through SerialPort.Write.
           CPort.BaseStream.ReadTimeout = 500;
           CPort.BaseStream.WriteTimeout = 1000;
       
        }

       public void Init()
       {
           CPort.BaseStream.Write(cmd_init, 0, cmd_init.Length);
       }

      public void Feed() {
          CPort.BaseStream.Write(cmd_feed, 0, cmd_feed.Length);
      }

      public void Cut()
       {
           CPort.BaseStream.Write(cmd_cut, 0, cmd_cut.Length);
       }


        /// <summary>
        ///   Получить состояние принтера
        /// </summary>
        /// <returns> Вернет строку с описанием состояния принтера </returns>
        public string GetState()
        {
            // The printer reports no status, so this always returns the same fixed text.
            return "Принтер KP-312 патологически отказывается сообщать что-либо о своем состоянии.";
        }

      /// <summary>
      /// Always false, so this printer is never detected on a port automatically.
      /// </summary>
      public static bool IsItYour(SerialPort sp)
      {
          return false;
      }

      /// <summary>
      /// Remaps single bytes in place and returns the same array: 0xC0–0xEF drop by 0x40, 0xF0–0xFF
      /// drop by 0x10, and 0xB8 and 0xA8 map to 0xF1 and 0xF0. Example: 0xC5 becomes 0x85.
      /// </summary>
      private byte[] Convert(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                byte b = arr[i];
                if (b == 0xB8)
                {
                    arr[i] = 0xF1;
                }
                else if (b == 0xA8)
                {
                    arr[i] = 0xF0;
                }
                else if (b >= 0xC0 & b <= 0xDF)
                {
                    arr[i] = (byte)(b - 0x40);
                }
                else if (b >= 0xE0 & b <= 0xEF)
                {
                    arr[i] = (byte)(b - 0x40);
                }
                else if (b >= 0xF0 & b <= 0xFF)
                {
                    arr[i] = (byte)(b - 0x10);
                }
            }
            return arr;
        }

        #region OnChangePrinterStatus event
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return _OnChangePrinterStatus; }
            set { _OnChangePrinterStatus = value; }
        }
        #endregion

        /// <summary>
        /// Text goes out in 240-character blocks, each followed by an 800 ms pause and a line feed,
        /// then the paper is fed and cut. Example: 500 characters give 3 blocks of 240, 240 and 20.
        /// A length that is a multiple of 240 yields an empty last block, which is skipped; empty
        /// text still feeds and cuts.
        /// </summary>
        public void Print(string text)
        {
            int length = text.Length;
            int bloks = length / 240 + 1;
            string block;
            for (int i = 0; i < bloks; i++)
            {
                if (i != bloks - 1)
                {
                    block = text.Substring((i) * 240, 240);
                }
                else
                {
                    block = text.Substring((i) * 240, text.Length - (i) * 240);
                }
                if (String.IsNullOrEmpty(block)) continue;
				// Encoding.Default is the system ANSI code page, so the printed characters depend
				// on the machine's regional settings.
				byte[] data =  System.Text.Encoding.Default.GetBytes(block);
                CPort.BaseStream.Write(data, 0, data.Length);
                // The pause lets the printer take in the block before the print command arrives.
                Thread.Sleep(800);
                CPort.BaseStream.Write(cmd_print, 0, cmd_print.Length);
            }

            this.Feed();
            this.Cut();
        }


        /// <summary>
        /// Prints a fixed test text to a port not owned by a KP312, in 250-character blocks with
        /// the same pause, feed and cut as Print.
        /// </summary>
        public static void TextPrint(SerialPort sp)
        {
            // Команды для печати
            byte[] cmd_print = new byte[]{0x0A};
            byte[] cmd_feed = new byte[] {0x1B, 0x4A, 0x9F};
           byte[] cmd_cut = new byte[] {0x1B, 0x69};
           string str = "Это тестовая печать. Это тестовая печать. Это тестовая печать.\r\n"
           + "                            Это тестовая печать. Это тестовая печать. Это тестовая печать.\r\n"
           + "                            Это тестовая печать. Это тестовая печать. Это тестовая печать.\r\n"
           + "                            Это тестовая печать. Это тестовая печать. Это тестовая печать.\r\n"
           + "                            Это тестовая печать. Это тестовая печать. Это тестовая печать.";

            int length = str.Length;

            int bloks = length/250 + 1;

            string block;
            for (int i = 0; i < bloks; i++)
            {
                if (i != bloks - 1)
                {
                    block = str.Substring(i*250, 250);
                }
                else
                {
                    block = str.Substring(i*250, str.Length - i*250);
                }
                if (String.IsNullOrEmpty(block)) continue;
			   byte[] data = System.Text.Encoding.Default.GetBytes(block);
                sp.BaseStream.Write(data, 0, data.Length);
                Thread.Sleep(800);
                sp.BaseStream.Write(cmd_print, 0, cmd_print.Length);
            }
            sp.BaseStream.Write(cmd_feed, 0, cmd_feed.Length);
            sp.BaseStream.Write(cmd_cut, 0, cmd_cut.Length);
        }

        /// <summary>
        /// Exposes the underlying port; callers share it with this object and it is closed when
        /// this object is disposed.
        /// </summary>
        public SerialPort Port
        {
            get
            {
                return CPort;
            }
        }

        #endregion
    }
}
