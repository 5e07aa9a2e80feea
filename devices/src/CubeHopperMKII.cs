/*
 * Talks to a coin hopper over a serial port using fixed byte frames. ReturnCoins sends a request
 * carrying the count t and reads an eight-byte reply. The static ItsYours sends a fixed five-byte
 * request and matches a fixed six-byte reply. In every frame, including the expected reply, the
 * bytes sum to a multiple of 256.
 */
using System;
using System.IO.Ports;
using System.Threading;
using devices.HardBinding;
using pelranix;

namespace devices
{
    /// <summary>
    /// Хоппер
    /// </summary>
    public class CubeHopperMKII :  ComPortDevice, IHopper
    {
        private const uint BUFFER_LENGTH = 256;
        
        private byte[] WriteBuffer;
        private byte[] ReadBuffer;

        public CubeHopperMKII(string pName, PortSettings settings = null)
            : base(pName, DeviceType.Hopper, true)
        {
            if (settings != null)
                PortSettingsSetter.SetPortSettings(CPort, settings);

            this.WriteBuffer = new byte[BUFFER_LENGTH];
            this.ReadBuffer = new byte[BUFFER_LENGTH];
        }

        /// <summary>
        /// This constructor leaves both buffers null, so calling ReturnCoins on such an instance
        /// throws.
        /// </summary>
        public CubeHopperMKII()
            : base(null, DeviceType.Hopper, true)
        { }

        public int ReturnCoins(int t) 
        {
            CPort.BaseStream.ReadTimeout = 100;
            // Convert.ToByte throws OverflowException for t outside 0 to 255, before anything is
            // sent.
            byte k = Convert.ToByte(t);
            WriteBuffer[0] = 255;
            WriteBuffer[1] = 7;
            WriteBuffer[2] = 1;
            WriteBuffer[3] = 2;
            WriteBuffer[4] = 0;
            WriteBuffer[5] = k;
            // The check byte is 256 minus the sum mod 256, and the outer % 256 turns 256 into 0.
            // For t = 3 the sum is 268, 268 % 256 = 12, so the byte is 244 and all seven bytes
            // total 512.
            WriteBuffer[6] = (byte)((256 - (WriteBuffer[0] + WriteBuffer[1] + WriteBuffer[2] + WriteBuffer[3] + WriteBuffer[4] + WriteBuffer[5]) % 256) % 256);
            // The 2 s pause comes before every write, so each call takes at least two seconds.
            Thread.Sleep(2000);
            CPort.Write(WriteBuffer, 0, WriteBuffer.Length);
        
            try
            {
                for (int i = 0; i < 8; i++)
                {
                    ReadBuffer[i] = (Byte)CPort.BaseStream.ReadByte();
                }
            }
            catch
            {
                throw;
            }

            // A read timeout is passed on to the caller rather than returning a partial reply.
            return ReadBuffer[5];
        }

        #region Поиск устройства
        /// <summary>
        /// Находит устройство в порте
        /// </summary>
        /// <param name="sp">Последовательный порт</param>
        /// <returns>Результат</returns>
        public static bool ItsYours(SerialPort sp)
        {
            try
            {
                sp.BaseStream.ReadTimeout = 100;
                byte[] request = new byte[5];
                request[0] = 255;
                request[1] = 5;
                request[2] = 1;
                request[3] = 1;
                request[4] = 250;
                sp.Write(request, 0, request.Length);
                byte[] reply = new byte[6];

                // Read failures are swallowed. Unread positions stay 0, so the comparison below
                // fails and the probe returns false.
                try
                {
                    for (int i = 0; i < 6; i++)
                    {
                        reply[i] = (Byte)sp.BaseStream.ReadByte();

                    }
                }
                catch
                {
                }
                Thread.Sleep(1000);


                if (reply[0] == 254 && reply[1] == 6 && reply[2] == 1 && reply[3] == 1 && reply[4] == 1 && reply[5] == 249)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
