/*
 * Drives a Puloon LCDM cash dispenser over a serial port. ExecuteCommand is the single exchange
 * routine: it writes a command, waits for ACK, reads a 4-byte header and data up to ETX, checks an
 * XOR check byte and answers ACK or NAK. Every other method builds a command with
 * PoolonCommadBuilder and sends it through ExecuteCommand. ItsYour probes a port for the ROM
 * version reply to identify the device. PuloonLCDM1000 adds the single-cassette dispense calls,
 * which decode counts from fixed positions in the reply. An exception or timeout during an
 * exchange comes back as false rather than being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;

using devices;
using devices.HardBinding;
using devices.Dispenser;

using pelranix;

namespace devices
{
    public class BasePuloon : ComPortDevice
    {
        /// <summary>
        /// Explicit settings are applied through PortSettingsSetter instead of the defaults.
        /// Otherwise the port gets 9600 baud and no parity, and its other properties stay as the
        /// base constructor left them.
        /// </summary>
        public BasePuloon(string pname, PortSettings settings = null)
            : base(pname, DeviceType.LCDM10, true)
        {
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            else
            {
                CPort.BaudRate = 9600;
                CPort.Parity = Parity.None;
            }
        }

        /// <summary>
        /// Declared new, so it hides the same-named static member of ComPortDevice and runs only
        /// when called through BasePuloon or a subclass. The reply must start with the four header
        /// bytes checked here, and the next four bytes are read as the ASCII ROM version. Known
        /// versions fill DeviceInfo, but any matching header returns true, so an unknown version
        /// leaves DeviceInfo empty.
        /// </summary>
        public new static bool ItsYour(SerialPort sp, out string DeviceInfo, out string RomVersion)
        {
            RomVersion = DeviceInfo = string.Empty;

            PoolonCommadBuilder builder = new PoolonCommadBuilder();

            byte[] command = builder.GetRomVersion();
            byte[] data = null;

            bool ok = ExecuteCommand(sp, command, out data);
            if (ok && data[0] == 0x01 && data[1] == 0x50 && data[2] == 0x02 && data[3] == 0x47)
            {
                RomVersion = Encoding.ASCII.GetString(data, 4, 4);
                if (RomVersion == "O16T")
                    DeviceInfo = "LCDM1000";
                else if (RomVersion == "T20T")
                    DeviceInfo = "LCDM2000";

                return true;
            }
            return false;
        }

        /// <summary>
        /// Событие появляется если изменилось состояние диспенсера, например: мало монет
        /// </summary>
        public event EventHandler _OnDispenserStateChange;

        /// <summary>
        /// Событие появляется если изменилось состояние диспенсера, например: мало монет
        /// </summary>
        public EventHandler OnDispenserStateChange
        {
            // The property exposes the event's delegate field directly, so assigning it replaces
            // all current subscribers instead of adding one.
            get { return _OnDispenserStateChange; }
            set { _OnDispenserStateChange = value; }
        }

        /// <summary>
        /// Отправляет команду и читает ответ диспенсера с проверкой контрольной суммы
        /// </summary>
        protected static bool ExecuteCommand(SerialPort sp, byte[] command, out byte[] result)
        {
            // result stays null on every failure path, so callers must check the return value
            // before reading it.
            result = null;
            byte[] buffer = new byte[128];
            // If Open throws before the port's own timeout is saved, finally sets the timeout to
            // this 500.
            int oldTimeout = 500;
            int count = 0;
            int bcc = 0;
            try
            {
                // When the port is already open, stale bytes from an earlier exchange are
                // discarded so the first byte read belongs to this command. A port opened here is
                // not drained.
                if (!sp.IsOpen)
                    sp.Open();
                else if (sp.BytesToRead > 0)
                    sp.DiscardInBuffer();

                oldTimeout = sp.ReadTimeout;
                // A ReadByte that runs past the timeout throws TimeoutException, which the catch
                // turns into false.
                sp.ReadTimeout = 600;
                sp.Write(command, 0, command.Length);

                // Ожидаем подтверждение приема команды (ACK)
                if (sp.ReadByte() != 0x06)
                    return false;

                // Заголовок ответа, выполнение команды может быть долгим
                sp.ReadTimeout = 59500;
                // The four header bytes are kept in buffer because the check byte covers them too.
                for (int k = 0; k < 4; k++)
                    buffer[count++] = (byte)sp.ReadByte();

                // Читаем данные до ETX
                sp.ReadTimeout = 500;
                bool etx = false;
                // The 128-byte buffer bounds the reply; a longer one throws
                // IndexOutOfRangeException, which is reported as false.
                while (!etx)
                {
                    int value = sp.ReadByte();
                    buffer[count++] = (byte)value;
                    if (value == 0x03)
                        etx = true;
                }

                // Контрольная сумма
                bcc = sp.ReadByte();
                buffer[count++] = (byte)bcc;

                byte sum = 0;
                // The XOR covers every stored byte except the check byte itself: header, data and
                // ETX. Example: the bytes 01 50 02 03 give 01^50^02^03 = 0x50.
                for (int k = 0; k < count - 1; k++)
                    sum ^= buffer[k];

                if (sum != bcc)
                {
                    // NAK (0x15) tells the dispenser the reply failed the check; the method
                    // returns false without retrying.
                    sp.Write(new byte[] { 0x15 }, 0, 1);
                    return false;
                }

                sp.Write(new byte[] { 0x06 }, 0, 1);
                // The returned array includes the header, ETX and check byte, so callers index
                // from the first header byte.
                result = buffer.Take(count).ToArray();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                sp.ReadTimeout = oldTimeout;
            }
        }

        /// <summary>
        /// The reply data is not inspected; only the success of the exchange is returned.
        /// </summary>
        public bool Purge()
        {
            PoolonCommadBuilder builder = new PoolonCommadBuilder();
            byte[] command = builder.Purge();
            byte[] data = null;

            bool ok = ExecuteCommand(CPort, command, out data);
            return ok;
        }
        /// <summary>
        /// The base version always throws; PuloonLCDM1000 overrides it.
        /// </summary>
        public virtual bool Dispense(DispenseAction[] act, out DispenseResult[] result)
        {
            throw new NotImplementedException("Необходимо вызывать переопределенный метод");
        }

        /// <summary>
        /// Sends the upper test-dispense command and returns whether the exchange succeeded.
        /// </summary>
        public virtual bool TestDispense(int index)
        {
            PoolonCommadBuilder builder = new PoolonCommadBuilder();
            byte[] command = builder.TestUpperDispense();
            byte[] data = null;

            return ExecuteCommand(CPort, command, out data);
        }
    }

    public class PuloonLCDM1000 : BasePuloon, IDispenser
    {
        string model = "LCDM1000";

        public PuloonLCDM1000(string pname, PortSettings settings = null)
            : base(pname, settings)
        { }

        #region IDispenser Members

        public string Model
        {
            get { return model; }
        }

        /// <summary>
        /// Fixed at one, so both Dispense overloads accept at most a single count.
        /// </summary>
        public int CassetCount
        {
            get { return 1; }
        }

        public override bool TestDispense(int index)
        {
            PoolonCommadBuilder builder = new PoolonCommadBuilder();
            byte[] command = builder.TestUpperDispense();
            byte[] data = null;

            return ExecuteCommand(CPort, command, out data);
        }

        public bool Dispense(out DispenseResult[] result, params int[] BillCounters)
        {
            // Only the first counter is sent, to the upper cassette.
            if (BillCounters.Length > CassetCount)
                throw new ArgumentException("Некорректное значение действия");

            result = null;

            PoolonCommadBuilder builder = new PoolonCommadBuilder();                               
            byte[] command = builder.DispenseUpper(BillCounters[0]);
            byte[] data = null;
            int lsb;
            int msb;
            int Disp_Result = 0;
            int Rjct_Cause = 0;
            
            bool ok = ExecuteCommand(CPort, command, out data);
            if (ok)
            {
                Disp_Result = data[8];
                Rjct_Cause = data[9];
                DispenseResult disres = new DispenseResult();
                // Each count arrives as two ASCII digits. Example: the bytes 0x31 0x32 give 1*10 +
                // 2 = 12. Positions 4-5 give OutCount, 6-7 UserCount and 10-11 RejectCount.
                msb = data[4] - 0x30;
                lsb = data[5] - 0x30;
                disres.OutCount = msb * 10 + lsb;
                msb = data[6] - 0x30;
                lsb = data[7] - 0x30;
                disres.UserCount = msb * 10 + lsb;
                msb = data[10] - 0x30;
                lsb = data[11] - 0x30;
                disres.RejectCount = msb * 10 + lsb;
                result = new DispenseResult[] { disres };
            }
            return ok;
        }

        public override bool Dispense(DispenseAction[] act, out DispenseResult[] result)
        {
            // A null array or more than one action throws before any port I/O.
            if (act == null || act.Length > 1)
                throw new ArgumentException("Некорректное значение действия");

            result = null;

            PoolonCommadBuilder builder = new PoolonCommadBuilder();
            // Only act[0].Count is sent, and the reply is decoded at the same positions as in the
            // params overload.
            byte[] command = builder.DispenseUpper(act[0].Count);
            byte[] data = null;
            int lsb;
            int msb;
            int Disp_Result = 0;
            int Rjct_Cause = 0;
            bool ok = ExecuteCommand(CPort, command, out data);
            if (ok)
            {
                Disp_Result = data[8];
                Rjct_Cause = data[9];
                DispenseResult disres = new DispenseResult();
                msb = data[4] - 0x30;
                lsb = data[5] - 0x30;
                disres.OutCount = msb * 10 + lsb;
                msb = data[6] - 0x30;
                lsb = data[7] - 0x30;
                disres.UserCount = msb * 10 + lsb;
                msb = data[10] - 0x30;
                lsb = data[11] - 0x30;
                disres.RejectCount = msb * 10 + lsb;
                result = new DispenseResult[] { disres };
            }            
            return ok;
        }

        #endregion
    }
}
