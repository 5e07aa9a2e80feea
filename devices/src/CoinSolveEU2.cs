/*
 * Reads a coin acceptor on a serial port in fixed five-byte frames and turns recognised frames
 * into coin events. WorkCycle is a blocking loop. It reads a frame, and when the first byte is
 * 0x97 it maps the fourth byte to a coin value and raises OnGetCoin. Setting MustStop ends the
 * loop, but only after the current frame read returns or throws. ItsYour probes a port by reading
 * one frame and comparing it to a fixed five-byte sequence.
 */
using System;
using System.IO.Ports;
using System.Threading;
using devices.HardBinding;
using pelranix.Fiscal;

namespace devices
{
	public class CoinSolveEU2 : ComPortDevice, ICoinSolve
	{
		#region Event
		public event EventHandler _OnGetCoin
		{
			add { cf += value; }
			remove { cf -= value; }
		}
		/// <summary>
		/// This property and the _OnGetCoin event share the cf delegate field, so assigning
		/// OnGetCoin replaces every handler added through the event.
		/// </summary>
		public System.EventHandler OnGetCoin
		{
			get { return cf; }
			set { cf = value; }
		}
		#endregion

		const uint BUFFER_LENGTH = 5;
		byte[] ReadBuffer;
		System.EventHandler cf;
		bool ThreadMustBeStop;

		public CoinSolveEU2(string pName, PortSettings settings = null)
			: base(pName, DeviceType.CoinSolve, true)
		{
			ReadBuffer = new byte[BUFFER_LENGTH];
			ThreadMustBeStop = false;
			count = 0;
			// инициализация
			if (settings == null)
				CPort.BaudRate = 9600; // init with default values
			else
				PortSettingsSetter.SetPortSettings(CPort, settings);
		}

        public CoinSolveEU2()
            : base(null, DeviceType.CoinSolve, true)
        {}
        
        int count = 0;

        /// <summary>
        /// Пульс - это значения монет от 1 до 10 rur
        /// </summary>
        int pulse;

        public bool MustStop
		{
			get { return ThreadMustBeStop; }
			set { ThreadMustBeStop = value; }
		}
        
		public void WorkCycle()
		{
            count = 0;
            int money = 0;

			while (true)
			{
                if (ThreadMustBeStop)
                    break;
                try
                {
                    // Frames are taken as consecutive blocks of five bytes with no search for a
                    // start byte, so where each frame begins depends on where reading began.
                    for (int i = 0; i < BUFFER_LENGTH; i++)
                    {
                        ReadBuffer[i] = 0x00;
                        ReadBuffer[i] = (byte)CPort.BaseStream.ReadByte();
                    }
                }
                catch
                {
                    // Any read exception, such as a timeout, discards the partial frame and
                    // retries after 100 ms.
                    Thread.Sleep(100);
                    continue;
                }

                if (ReadBuffer[0] == 0x97)
                {
                    pulse = ReadBuffer[3];

                    ++count;

                    // Only pulse values 8, 4, 2 and 1 map to 10, 5, 2 and 1. Any other value gives
                    // 0 and raises no event, but count has already been incremented for the frame.
                    money = (pulse == 8? 10 : pulse == 4? 5 : pulse == 2? 2 : pulse == 1? 1 : 0);

                    if (money > 0)
                    {
                        var args = new CoinSolveEventArgsEx(1, money);
                        
                        if (OnGetCoin != null)
							OnGetCoin(this, args);
                    }
                }
            }
           
		}

		public static bool ItsYour(SerialPort sp)
		{
			byte[] bytes = new byte[5];
			bool useless = false;
			try
			{
				for (int i = 0; i < 5; i++)
				{
					bytes[i] = 0x00;
					bytes[i] = (byte)sp.BaseStream.ReadByte();
				}
			}
			catch
			{
				useless = true;
			}
			if (useless)
				return false;
			// Returns true only when all five bytes match exactly; a read exception has already
			// returned false above.
			if (bytes[0] == 0x98 &&
				bytes[1] == 0x01 &&
				bytes[2] == 0x01 &&
				bytes[3] == 0x00 &&
				bytes[4] == 0x9A)
			{ 
				return true;
			}
			else
				return false;
		}
	}
}
