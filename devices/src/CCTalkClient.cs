using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using devices.CCTalk;

namespace devices
{
	/// <summary>
	/// Speaks a framed serial protocol to the coin acceptor. Each frame is [destination, data
	/// length, source, header/command, data..., checksum]. Requests are retried, busy replies are
	/// waited on, and the outcome is kept in LastErrorId and LastErrorMessage.
	/// </summary>
	public class CCTalkClient
	{
		// The destination address
		byte mDeviceAddress = 2;
		/// <summary>
		/// Получает или устанавливает значение, определяющее адрес получателя команды
		/// </summary>
		public byte DestinationAddress
		{
			get
			{
				return mDeviceAddress;
			}
			set
			{
				mDeviceAddress = value;
			}
		}
		EChecksumType mCRCType;
		/// <summary>
		/// Получает или устанавливает значение, которое определяет тип расчета контрольной суммы
		/// </summary>
		public EChecksumType CheckSumType
		{
			get
			{
				return mCRCType;
			}
			set
			{
				mCRCType = value;
			}
		}
		SerialPort CPort;
		public SerialPort Port
		{
			get
			{
				return CPort;
			}
			set
			{
				CPort = value;
			}
		}
		/// <summary>
		/// Construct an instance of the CCTalk class
		/// </summary>
		public CCTalkClient()
		{
		}

        /// <summary>
        /// Проверяет начинается ли одна последовательность байт с другой
        /// </summary>
        /// <param name="Large">Проверяемая последовательность</param>
        /// <param name="Small">Проверяющая последовательность</param>
        /// <returns>True - первая последовательность начинается со второй, иначе - False</returns>
        bool StartWith(byte[] Large, byte[] Small )
        {
            bool result = true;
            if (Large != null && Small != null)
            {
                if (Small.Length > Large.Length)
                    return false;
                for (int i = 0; i < Small.Length; ++i)
                    if (Small[i] != Large[i])
                    {
                        result = false;
                        break;
                    }
                return result;
            }
            else return false;            
        }
		
		/// <summary>
		/// Применительно к запросу источника формирует пакет по протоколу
		/// </summary>
		/// <param name="aRequest">Запрос</param>
		/// <returns>Пакет по протоколу</returns>
		protected byte[] Pack(SRequest aRequest)
		{
			// Header layout: byte 0 is the destination, byte 1 the data length, byte 2 our own
			// address (always 1) and byte 3 the command. Data follows, and one checksum byte
			// closes the frame.
			byte[] Result = new byte[4];
			
			Result[0] = mDeviceAddress;	// Write dest address field
			
			// Data must be at most 255 bytes, because the length field is a single byte and the
			// cast keeps only the low 8 bits.
			if (aRequest.data == null)
				Result[1] = 0;		// Write data length = 0
			else
				Result[1] = (byte)aRequest.data.Length;// Write data length
			
			Result[2] = 1;				// Write this devices address
			Result[3] = aRequest.command;// Write command
			
			// Append data if available
			if (aRequest.data != null)
				Result = Result.Concat(aRequest.data).ToArray();
			
			//  Accumulate messageBytes and copy data into buffer
			int messageAccumulation = 0;
			// Example with address 2, command 254 and no data: the bytes are 02 00 01 FE and sum
			// to 257 (0x101). The low byte is 01, so the checksum is FF and all five bytes add up
			// to 512, which is 0 mod 256.
			foreach (byte bytes in Result)
			{
				messageAccumulation += bytes;
			}
			
			// messageAccumulation modulo 256
			byte sum = (byte)(messageAccumulation % 0x100);

			// Calculate checksum (negate 8-bit accumulation)
			sum = (byte)(-sum);
			
			// Insert the checksum
			Result = Result.Concat(new byte[]{sum}).ToArray();
			return Result;
		}

		/// <summary>
		/// Проверка ответа на соответствия его структуре запроса
		/// </summary>
		/// <param name="aAnswer">Получаемый пакет по протоколу</param>
		/// <returns>результат проверки, True - успешно, False - не успешно</returns>
		protected bool Check(ref byte[] aAnswer, out string errMsg)
		{
			errMsg = string.Empty;
			
			// Four header bytes plus the checksum is the smallest possible frame, a reply that
			// carries no data.
			if (aAnswer.Length < 5)		// Min 5 bytes
			{
				errMsg = string.Format("Too few bytes in answer = {0}, need min = {1}", aAnswer.Length, 5);
				return false;
			}
			
			byte testHeader = aAnswer[0];
			// Replies travel in the other direction, so the destination must be the host and the
			// source must be our device.
			if (testHeader != (byte)Address.Host)
			{
				errMsg = string.Format("Wrong destination address = {0}, need = {1}", testHeader, Address.Host);
				return false;
			}

			//  Test for a length match
			int length = aAnswer[1];
			// The declared length must match the bytes between header and checksum exactly, so a
			// frame with trailing extra bytes fails here.
			int real = aAnswer.Length - 5;
			if (length != real)
			{
				errMsg = string.Format("Wrong length = {0}, need = {1}", length, real);
				return false;
			}
			
			// Test source address is correct
			byte sourceAddress = aAnswer[2];
			if (sourceAddress != mDeviceAddress)
			{
				errMsg = string.Format("Wrong device address = {0}, need = {1}", sourceAddress, mDeviceAddress);
				return false;
			}
			
			// Test that this is a reply
			byte testReply = aAnswer[3];
			// Header 0 marks a reply, 5 a NAK and 6 a BUSY. Any other value in this position is
			// treated as a malformed answer.
			if (testReply != 0 && testReply != 5 && testReply != 6)
			{
				errMsg = string.Format("Wrong header = {0}, need = 0", testReply);
				return false;
			}
			
			// make the 8-bit CRC test
			int CRC = 0;
			byte _CRC = aAnswer[aAnswer.Length - 1];
			if (length > 0)
			{
				for (int i = 0; i < (aAnswer.Length - 1); i++)
				{
					CRC += aAnswer[i];
				}
				// The frame is valid when every byte, checksum included, sums to a multiple of
				// 256.
				if (((CRC + _CRC) % 256) != 0)
				{
					errMsg = string.Format
						(
						    "Wrong CRC = {0}, need = 0",
							_CRC,
							(byte)(-CRC) % 256
						);
					return false;
				}
			}
			// Take the data (remove framing and header)
			aAnswer = aAnswer.Skip(3).Take(1 + aAnswer[1]).ToArray();
			return true;
		}
		/// <summary>
		/// Every read failure, timeouts included, is reported as false and never thrown, so callers
		/// only test the result.
		/// </summary>
		private bool RecvByte (SerialPort sp, out byte BYTE )
		{
			BYTE = 0;
			
			try
			{
				BYTE = (byte)sp.ReadByte();
				return true;
			}
			catch (TimeoutException ) 
			{
				return false;
			}
			catch 
			{
				return false;
			}			
		}

        /// <summary>
        /// Reads exactly one frame, guided by its length byte: four header bytes, l data bytes,
        /// then the checksum. A TIMEOUT of -1 keeps the port's own timeout; any other value applies
        /// only to this call and is restored in finally.
        /// </summary>
        private   bool RecvPortion ( SerialPort sp, out byte[] aAnswer, int TIMEOUT = -1 )
		{
			byte   h = 0;
			byte   l = 0;
			byte   d = 0;
			byte   c = 0;
			byte   x = 0;
			byte k = 0;

			aAnswer = null;
			
			int OLD_TIMEOUT = sp.ReadTimeout;
			try 
			{
				if (TIMEOUT != -1)
					sp.ReadTimeout = TIMEOUT; // временно меняем таймаут на указанный
				
				if (!RecvByte(CPort,out h)) return false;
				if (!RecvByte(CPort,out l)) return false;
				if (!RecvByte(CPort,out d)) return false;
				if (!RecvByte(CPort,out c)) return false;
				
				aAnswer = new byte[]{h, l, d, c};
				// The buffer is sized from the received length byte: 5 + l, so at most 260 bytes.
				Array.Resize(ref aAnswer, 5 + l);
				
				int n = 0;
				while (n < l)
				{
					RecvByte(CPort,out x);
					aAnswer[4 + n++] = x;
				}
				
				if (!RecvByte(CPort,out k)) return false;
				aAnswer[4 + l] = k;
				
				return true;
			}			
			catch 
			{
				return false;
			}
			finally
			{
				sp.ReadTimeout = OLD_TIMEOUT;
			}
		}
		
        /// <summary>
        /// Collects raw bytes until a read times out or 256 bytes arrive. The silence itself ends
        /// the packet, so each call lasts at least one timeout after the last byte. It returns
        /// false with a null answer only when nothing arrived at all.
        /// </summary>
        private bool RecvPacket ( SerialPort sp, out byte[] aAnswer, int TIMEOUT = -1 )
		{
			bool isTimeOut = false;
			int iLenANS = 0;
			aAnswer = new byte[0]; // буфер на 4+255+1, размер подбирается динамически
			
			int OLD_TIMEOUT = sp.ReadTimeout;

			try
			{
				if (TIMEOUT != -1)
					sp.ReadTimeout = TIMEOUT; // временно меняем таймаут на указанный
				// A timeout here is the normal end of the packet, not an error, so it only stops
				// the loop.
				while (!isTimeOut && iLenANS < 256)
				{
					try
					{
						byte BYTE = (byte) sp.ReadByte();
						Array.Resize(ref aAnswer, iLenANS = iLenANS + 1);
						aAnswer[iLenANS - 1] = BYTE;
					}
					catch (TimeoutException)
					{
						isTimeOut = true;
					}
				}
				if (iLenANS == 0)
				{
					aAnswer = null;
					return false;
				}
			}
			catch
			{
				return false;
			}
			finally
			{
				sp.ReadTimeout = OLD_TIMEOUT;
			}
			return true;
		}

        /// <summary>
        /// Подготовка данных для лога
        /// </summary>
        /// <param name="bytes">Данные</param>
        /// <param name="msg">Сообщение</param>
        public void Log(byte[] bytes, string msg)
        {
            string s = string.Empty;
            if (bytes != null)
                foreach (byte b in bytes)
                    s = s + b.ToString("x2") + " ";
        }


        /// <summary>
        /// Отправка запроса в COM - порт
        /// </summary>
        /// <param name="aRequest">Запрос</param>
        /// <returns>Результат выполнения запроса</returns>
        public bool Send(SRequest aRequest)
        {
            byte[] aAnswer = null;
            return Send(aRequest, out aAnswer, 1);
        }

        /// <summary>
        /// Отправка запроса в COM - порт
        /// </summary>
        /// <param name="aRequest">Запрос</param>
        /// <returns>Результат выполнения запроса</returns>
        public bool Send(SRequest aRequest, out byte[] aAnswer, int MaxRepeatAttempt = 1)
        {
            aAnswer = null;
            byte[] packet = Pack(aRequest);
            bool isNak = false;
            bool isBusy = false;
            int busyAttempts = 0;
            int attempt;
            bool isTxError = false;
            do
            {
                isTxError = false;
                attempt = 0;
                do
                {
                    aAnswer = null;
                    // Прочитать оставшиеся данные если есть
                    try
                    {
                        // The timeout is set on every attempt and the port is opened on demand, so
                        // a port closed elsewhere is reopened.
                        CPort.ReadTimeout = aRequest.timeout;
                        if (!CPort.IsOpen)
                            CPort.Open();
                        // Stale bytes from an earlier exchange are drained first so they are not
                        // parsed as the reply to this request.
                        if (CPort.BytesToRead != 0)
                        {
                            byte[] leftAnswer = new byte[CPort.BytesToRead];
                            CPort.Read(leftAnswer, 0, CPort.BytesToRead);
                            Log(leftAnswer, "unreaded data from port");
                        }

                        // Записать пакет в COM-порт
                        CPort.Write(packet, 0, packet.Length);
                    }
                    catch
                    {
                        mLastErrorId = 1;
                        mLastErrorMessage = "Ошибка взаимодействия с COM-портом";
                        return false;
                    }
                    Thread.Sleep(50);
                    string errMsg;
                    bool readed;
                    try
                    {
                        // If the first frame read begins with our own request bytes, it is taken
                        // as the echo of the request and the next frame is read as the actual
                        // reply.
                        readed = RecvPortion(CPort, out aAnswer, 50);
                        if (!readed)
                            aAnswer = null;
                        else if (StartWith(aAnswer, packet))
                        {
                            readed = RecvPortion(CPort, out aAnswer, 50);
                            if (!readed)
                            {
                                Log(aAnswer, "response reading failure");
                                aAnswer = null;
                            }
                        }
                    }
                    catch
                    {
                        mLastErrorId = 3;
                        mLastErrorMessage = "Unknown error";
                        return false;
                    }

                    // Если не считал ответ ТО
                    if ( aAnswer == null || aAnswer.Length == 0 ) 
                        isTxError = true;
                    else if (!Check(ref aAnswer, out errMsg))
                   {
                        isTxError = true;
                        Log(aAnswer, errMsg);
                   }            
                    else
                        isTxError = false;

                    // Если успешно, то выходим
                    if (!isTxError) break;

                    // Увеличиваем количество попыток отправки запроса                    
                } while (++attempt < MaxRepeatAttempt);
                // если все попытки закончились неудачно - выходим
                if (isTxError) { mLastErrorId = 2; mLastErrorMessage = "Монетоприемник не отвечает на запрос"; return false; }

                // NAK
                isNak = aAnswer.Length == 1 && aAnswer[0] == 5;
                // BUSY
                isBusy = aAnswer.Length == 1 && aAnswer[0] == 6;
                
                // Если занят ждем
                if (isBusy && busyAttempts < 3) Thread.Sleep(300);
                
                // Если не занят - выходим
                if (!isBusy) break;
                
                // Увеличиваем количество попыток ожидания
            } while (++busyAttempts < 3);

            // True only when a valid reply arrived that is neither busy nor a rejection. LastError
            // is set on failure but never cleared on success.
            if (isNak || isBusy) { mLastErrorId = 4; mLastErrorMessage = "Монетоприемник занят или отклоняет запрос"; }

            // isTxError and isBusy ( or isNak )
            return !isBusy && !isTxError ? !isNak : false;
        }

        /// <summary>
        /// Does the same job as Send, but reads the raw bytes until silence and strips the echoed
        /// request off the front. A reply with a bad structure fails at once without a retry. Any
        /// port exception anywhere in the call yields error id 1.
        /// </summary>
        public bool Send2(SRequest aRequest, out byte[] aAnswer, int MaxRepeatAttempt = 1)
        {
            aAnswer = null;
            byte[] packet = Pack(aRequest);
            bool isNak = false;
            bool isBusy = false;
            int busyAttempts = 0;
            int attempt;
            bool isTxError = false;
            try
            {

                CPort.ReadTimeout = aRequest.timeout;
                if (!CPort.IsOpen)
                    CPort.Open();

                {

                    do
                    {
                        attempt = 0;
                        isTxError = false;
                        do
                        {
                            aAnswer = null;

                            // Прочитать оставшиеся данные если есть
                            string errMsg;

                            if (CPort.BytesToRead != 0)
                            {
                                byte[] leftAnswer = new byte[CPort.BytesToRead];
                                CPort.Read(leftAnswer, 0, CPort.BytesToRead);
                                Log(leftAnswer, "unreaded data from port");
                            }

                            // Записать пакет в COM-порт
                            CPort.Write(packet, 0, packet.Length);
                            Thread.Sleep(50);
                            // Если не считали ответ вовремя, пишем в лог
                            if (!RecvPacket(CPort, out aAnswer, 50))
                            {
                                Thread.Sleep(50);
                                Log(null, string.Format("{0} Timeout; BytesToRead = {1}", CPort.PortName, CPort.BytesToRead));
                            }

                            // Если получилось считать ответ, то проорабатываем его
                            if (aAnswer != null)
                            {
                                // When the echoed request precedes the reply in the same read,
                                // only the bytes after it are checked.
                                if (StartWith(aAnswer, packet))
                                    aAnswer = aAnswer.Skip(packet.Length).ToArray();
                                // Если ответ не соответствует структуре запроса  - выходим
                                if (!Check(ref aAnswer, out errMsg))
                                {
                                    Log(aAnswer, errMsg);
                                    return false;
                                }
                                else
                                {
                                    // NAK
                                    isNak = aAnswer.Length == 1 && aAnswer[0] == 5;
                                    // BUSY
                                    isBusy = aAnswer.Length == 1 && aAnswer[0] == 6;
                                }
                            }
                            else
                                isTxError = true;

                            // Если успешно, то выходим
                            if (!isTxError) break;

                            // Увеличиваем количество попыток отправки запроса
                        } while (++attempt < MaxRepeatAttempt);

                        // если все попытки закончились неудачно - выходим
                        if (isTxError) { mLastErrorId = 2; mLastErrorMessage = "Монетоприемник не отвечает на запрос"; return false; }

                        // Если не занят - выходим
                        if (!isBusy) break;

                        // Увеличиваем кол-во попыток ожидания
                    } while (++busyAttempts < 3);
                }

                if (isNak || isBusy) { mLastErrorId = 4; mLastErrorMessage = "Монетоприемник занят или отклоняет запрос"; }

                return !isBusy && !isTxError && !isNak;
            }

            catch
            {
                mLastErrorId = 1;
                mLastErrorMessage = "Ошибка взаимодействия с " + CPort.PortName;
                return false;
            }
        }

        /// <summary>
        /// These keep the last failure until the next failure overwrites them. A successful call
        /// does not reset them.
        /// </summary>
        int mLastErrorId = 0;
        String mLastErrorMessage = string.Empty;

        public int LastErrorId
        {
            get { return mLastErrorId; }
            set { mLastErrorId = value; }
        }
        public String LastErrorMessage
        {
            get { return mLastErrorMessage; }
            set { mLastErrorMessage = value; }
        }
    }
}
