/*
 * Drives a receipt printer over a serial port by writing raw command bytes and text, and reports
 * polled status through OnChangePrinterStatus. Print and PrintBytes follow the same sequence:
 * optional buzzer, a status query, an optional left-margin command, the payload, four feeds and a
 * cut. The optional steps are gated by flags that the constructor sets to true. The command
 * methods all stage their bytes in the shared WriteBuffer before writing, so calls on one instance
 * must not overlap. PrintFakeFiscal and SendCustomCharsToPrinter write caller-prepared bytes
 * directly.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text;
using devices.HardBinding;
using devices.Protocols;
using pelranix;
using pelranix.Fiscal;

namespace devices
{
	public class StarTSP700II : ComPortDevice, IPrinter, IFakeFiscalPrinter
	{
		#region Const member
		private const uint BUFFER_LENGTH = 256;
		#endregion
		#region Private member
		private byte[] WriteBuffer;
		private byte[] ReadBuffer;
		private bool AutoBuzzer;
		private bool AutoFeed;
		private bool AutoCut;
		private ClientSettings cs;
		private byte[] LEFT_MARGIN;
		#endregion

		public StarTSP700II(string pName, ClientSettings clientSettings, PortSettings settings = null, Fiscalization fiscalization = null)
			: base(pName, DeviceType.Printer, true)
		{
			WriteBuffer = new byte[BUFFER_LENGTH];
			ReadBuffer = new byte[BUFFER_LENGTH];
			AutoBuzzer = true;
			AutoFeed = true;
			AutoCut = true;

			if (settings != null)
			{
				PortSettingsSetter.SetPortSettings(CPort, settings);
			}

			if (fiscalization != null)
			{ 
				// Protocol stays null unless a fiscalization object is passed here or the property
				// is assigned later.
				Protocol = new StarTsp_Protocol(fiscalization);
			}

			cs = clientSettings;
		}

		/// <summary>
		/// Метод инициализации принтера
		/// </summary>
		public void Init()
		{
			WriteBuffer[0] =27;
			WriteBuffer[1] =64;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
		}

		/// <summary>
		/// Формирование звукового сигнала
		/// </summary>
		public void Buzzer()
		{
			WriteBuffer[0] =27;
			WriteBuffer[1] =30;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
		}

		/// <summary>
		/// Протяжка ленты до знака перевода строки
		/// </summary>
		public void _Feed()
		{
			WriteBuffer[0] =10;
			WriteBuffer[1] =13;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
		}

		/// <summary>
		/// Протяжка ленты до знака перевода строки
		/// </summary>
		public void Feed()
		{
			WriteBuffer[0] =32;
			WriteBuffer[1] =10;
			WriteBuffer[2] =13;

            // Sends a space, a line feed and a carriage return one byte at a time from
            // WriteBuffer.
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
		}

		/// <summary>
		/// Отрезать ленту
		/// </summary>
		public void Cut()
		{
			WriteBuffer[0] =29;
			WriteBuffer[1] =86;
			WriteBuffer[2] =1;

            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
		}

		/// <summary>
		/// Статус принтера
		/// </summary>
		/// <returns></returns>
		public string GetState()
		{
			string state = null;
			WriteBuffer[0] =16;
			WriteBuffer[1] =4;
			WriteBuffer[2] =4;
            
			for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
            
            // The fixed one-second wait gives the printer time to answer before a single byte is
            // read. A read exception is not caught here and passes to the caller, including Print,
            // PrintBytes and PrintFakeFiscal.
            Thread.Sleep(1000);

            // ReadByte returns -1 at end of stream, which the byte cast turns into 0xFF and so
            // into the not-available branch.
            byte st = (byte)CPort.BaseStream.ReadByte();
			switch (st)
			{
				case 0x12:
					state = "OK";
                    // The event is raised through the property, and skipped if no handler is
                    // attached.
                    OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.OK));
					break;
				case 0x7e:
					state = "The paper has ended";
                    OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotPaper));
					break;
				// A low-paper answer still reports PrinterStatus.OK to handlers; only the returned
				// string differs.
				case 0x1e:
					state = "The paper will be ending soon";
                    OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.OK));
					break;
				case 0xff:
					state = "Printer is not evaluable";
                    OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotMount));
					break;
                default:
                    state = "Status unknow";
                    OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    break;
			}
            
			return state;
		}

		/// <summary>
		/// Печать
		/// </summary>
		/// <param name="str_to_print"></param>
		public void Print(string str_to_print)
		{
			if (AutoBuzzer)
				Buzzer();
            GetState();

            // The margin value is multiplied by 8 and cast to a byte, so a LeftMarginPaper of 3
            // gives 24; values above 31 no longer fit in one byte.
            if (cs != null && cs.LeftMarginPaper > 0)
            {
                LEFT_MARGIN = new byte[4]{ 0x1D, 0x4C, (byte)(cs.LeftMarginPaper > 0 ? 8 * cs.LeftMarginPaper : 0), 0x00 };
                // A line-feed byte goes out before the four-byte margin command, and the 30 ms
                // pause follows before the payload is written.
                CPort.BaseStream.WriteByte(0x0A);
                CPort.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
                Thread.Sleep(30);
            }
            	        
			// Text is encoded with the machine's default encoding and then remapped in place by
			// Convert, so the bytes sent depend on that system setting.
			byte[] btps = Encoding.Default.GetBytes(str_to_print);
			Convert(btps);
			CPort.Write(btps, 0, btps.Length);

			if (AutoFeed)
			{
				Feed();
				Feed();
				Feed();
				Feed();
			}
			if (AutoCut)
				Cut();
		}

		/// <summary>
		/// Принадлежит ли последовательный порт этой обертке
		/// </summary>
		/// <param name="sp"></param>
		/// <returns></returns>
		public static bool IsItYour(SerialPort sp)
		{
		    // Writes a three-byte request, waits 100 ms and reads one byte; only a reply of 0x20
		    // claims the port. The write is outside the try, so its exceptions reach the caller.
		    byte[] statusCmd = new byte[] { 29, 73, 1 };
		    sp.Write(statusCmd, 0, statusCmd.Length);
		    Thread.Sleep(100);
			try
			{
				byte bt = (byte)sp.BaseStream.ReadByte();
				if (bt == 0x20)
					return true;
				else
					return false;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Событие, возникающее при изменении статуса принтера
		/// </summary>
		private PrinterEventHandler ce;
		public event PrinterEventHandler _OnChangePrinterStatus
		{
			add { ce += value; }
			remove { ce -= value; }
		}
		/// <summary>
		/// Reading or assigning this property works on the same delegate field as the event, so
		/// assignment replaces all attached handlers.
		/// </summary>
		public PrinterEventHandler OnChangePrinterStatus
		{
			get { return ce; }
			set { ce = value; }
		}

		private void Convert(byte[] arr)
		{
			// Shifts three byte ranges in place and leaves all others unchanged. Bytes 0xC0 to
			// 0xEF drop by 0x40 (0xC0 becomes 0x80, 0xE5 becomes 0xA5), and bytes 0xF0 to 0xFF
			// drop by 0x10 (0xF0 becomes 0xE0).
			for (int i = 0; i < arr.Length; i++)
			{
				byte tmp = arr[i];
				if (tmp >= 0xC0 && tmp <= 0xDF)
				{
					tmp -= 0x40;
					arr[i] = tmp;
				}
				else if (tmp >= 0xE0 && tmp <= 0xEF)
				{
					tmp -= 0x40;
					arr[i] = tmp;
				}
				else if (tmp>=0xF0 && tmp <= 0xFF)
				{
					tmp -= 0x10;					
					arr[i] = tmp;
				}
			}
		}

		#region IFakeFiscalPrinter Members

		/// <summary>
		/// Протокол для отправки фискализации
		/// </summary>
		private IPrinterProtocol protocol;
		public IPrinterProtocol Protocol
		{
			get { return protocol; }
			set { protocol = value; }
		}

		/// <summary>
		/// Отправить пользовательские символы в принтер
		/// </summary>
		/// <param name="data">данные с исходными данными символов</param>
		public void SendCustomCharsToPrinter(byte[] data)
		{
			CPort.Write(data, 0, data.Length);
			Thread.Sleep(30);
		}

		/// <summary>
		/// Печать фискализированного чека
		/// </summary>
		/// <param name="data">данные</param>
		public void PrintFakeFiscal(byte[] data)
		{
			// Unlike Print, no buzzer, margin, feed or cut is sent. After the data and a 30 ms
			// pause a fixed three-byte command follows, then GetState refreshes the status.
			CPort.Write(data, 0, data.Length);
			Thread.Sleep(30);
			// Cut check command
			byte[] cmdCutCheck = new byte[] { 0x1b, 0x64, 50 };
			CPort.Write(cmdCutCheck, 0, cmdCutCheck.Length);
			// sync status
			GetState();
		}
		#endregion

        /// <summary>
        /// Печать чека под руководством протокола
        /// </summary>
        /// <param name="data">сформированный данными протокола лог</param>
        public void PrintBytes(byte[] data)
        {
            if (AutoBuzzer)
                Buzzer();
            GetState();

            if (cs != null && cs.LeftMarginPaper > 0)
            {
                LEFT_MARGIN = new byte[4] { 0x1D, 0x4C, (byte)(cs.LeftMarginPaper > 0 ? 8 * cs.LeftMarginPaper : 0), 0x00 };
                CPort.BaseStream.WriteByte(0x0A);
                CPort.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
                Thread.Sleep(30);
            }
            // Same sequence as Print, except the data is sent as given, with no encoding or
            // Convert remapping.
            CPort.Write(data, 0, data.Length);

            if (AutoFeed)
            {
                Feed();
                Feed();
                Feed();
                Feed();
            }
            if (AutoCut)
                Cut();
        }
	}
}
