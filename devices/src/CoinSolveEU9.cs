/*
 * Runs a coin dispenser on a COM port as a polling loop. WorkCycle reads fixed five-byte frames
 * until MustStop is set and raises OnGetCoin for frames that report coins. ItsYour and ItsYour2
 * are static probes used to identify the device on a port. ItsYour sends a request and counts the
 * reply bytes; ItsYour2 only listens for one fixed frame.
 */
using System;
using System.IO.Ports;
using System.Threading;
using devices.HardBinding;

namespace devices
{
    public class CoinSolveEU9 : ComPortDevice, ICoinSolve
    {
        /// <summary>
        /// Every frame, in the loop and in ItsYour2, is exactly this many bytes.
        /// </summary>
        const uint BUFFER_LENGTH = 5;
        byte[] ReadBuffer;
        bool ThreadMustBeStop;
        int count;

        /// <summary>
        /// Port defaults apply only without settings; the one-second timeouts are set before that
        /// and are kept in both cases, because PortSettingsSetter does not touch them.
        /// </summary>
        public CoinSolveEU9(string pName, PortSettings settings = null)
            : base(pName, DeviceType.Validator, true)
        {
            ReadBuffer = new byte[BUFFER_LENGTH];
            ThreadMustBeStop = false;
            count = 0;
            CPort.ReadTimeout = 1000;
            CPort.WriteTimeout = 1000;
            if (settings == null)
            {
                CPort.BaudRate = 19200;
                CPort.DtrEnable = true;
                CPort.Parity = Parity.None;
            }
            else
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
        }
        public CoinSolveEU9()
            : base(null, DeviceType.Validator, true)
        { }

        /// <summary>
        /// WorkCycle checks this flag once per pass, so setting it to true ends the loop after the
        /// current read or sleep.
        /// </summary>
        public bool MustStop
        {
            get { return ThreadMustBeStop; }
            set { ThreadMustBeStop = value; }
        }

        public void WorkCycle()
        {
            count = 0;
            while (!ThreadMustBeStop)
            {
                // When bytes are waiting, a whole five-byte frame is read. When none are waiting,
                // the loop sleeps 250 ms.
                int i_btr = CPort.BytesToRead;
                if (i_btr != 0)
                {
                    try
                    {
                        for (var i = 0; i < BUFFER_LENGTH; i++)
                        {
                            ReadBuffer[i] = 0;
                            ReadBuffer[i] = (byte)CPort.BaseStream.ReadByte();
                        }
                    }
                    catch
                    {
                        // A read failure, such as the one-second timeout on a short frame, drops
                        // the partial frame, waits 100 ms and polls again.
                        Thread.Sleep(100);
                        continue;
                    }
                    // Only frames starting with 0x97 are used. Byte 3 is the number passed on;
                    // zero raises nothing.
                    if (ReadBuffer[0] == 0x97)
                    {
                        int k = ReadBuffer[3];
                        if (k > 0)
                        {
                            // Count is fixed at 1 and Value carries byte 3, so a frame with byte 3
                            // equal to 5 gives Count 1 and Value 5.
                            CoinSolveEventArgsEx ev = new CoinSolveEventArgsEx(0x01, k);
                            if (OnGetCoin != null)
                                OnGetCoin(this, ev);
                        }
                    }                    
                }
                else
                {
                    Thread.Sleep(250);
                }

            }
        }

        public event EventHandler _OnGetCoin;

        public EventHandler OnGetCoin
        {
            get
            {
                return _OnGetCoin;
            }
            set
            {
                _OnGetCoin = value;
            }
        }

        /// <summary>
        /// True only when exactly five bytes answer within 300 ms. Those bytes are read into the
        /// request array to clear them from the port, and their content is not checked.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            byte[] get_state_command = new byte[] { 0xe1, 0x00, 0x08, 0x06, 0xef };
            sp.Write(get_state_command, 0, 5);

            Thread.Sleep(300);

            if (sp.BytesToRead == 5)
            {
                sp.BaseStream.Read(get_state_command, 0, 5);
                return true;
            }
            return false;
           
        }
        /// <summary>
        /// Sets the port to 19200 baud with DTR and no parity, then waits for one frame without
        /// sending anything. Only the exact sequence 98 01 01 00 9A gives true; a read error or
        /// timeout gives false.
        /// </summary>
        public static bool ItsYour2(SerialPort sp)
        {
            sp.BaudRate = 19200;
            sp.DtrEnable = true;
            sp.Parity = Parity.None;
            byte[] answer = new byte[BUFFER_LENGTH];
            bool bad_port = false;
            try
            {
                for (var i = 0; i < BUFFER_LENGTH; i++)
                {
                    answer[i] = 0;
                    answer[i] = (byte)sp.BaseStream.ReadByte();
                }
            }
            catch
            {
                bad_port = true;
                Thread.Sleep(100);
            }
            if (bad_port) return false;
            if (answer[0] == 0x98 && answer[1] == 0x01
                && answer[2] == 0x01 && answer[3] == 0x00
                && answer[4] == 0x9A)
                return true;
            return false;
        }
    }
}
