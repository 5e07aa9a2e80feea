/*
 * Drives a bill validator over its own serial port. Every command goes through
 * NvWrapper.RequestBytes and NvSender.SendRequest, and the reply's NvResult is checked. The
 * expected order is the constructor, which opens the port, then Init, which syncs, sets the
 * generator and modulus, sets the protocol version, reads firmware and the note table into
 * Nominals, and sets inhibits. WorkCycle then runs as a blocking loop: it enables the device,
 * polls every 500 ms, reports credited notes through CallBackAddFunc, and disables the device once
 * MustStop is true. ItsYour closes and disposes the port, so an instance used for probing cannot
 * be initialised afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using devices.Validators.NvHelpers;
using devices.HardBinding;
using pelranix;

namespace devices.Validators
{
    public class NV : IWallet, IDisposable
    {
        #region Fields and Properties
        /// <summary>
        /// Порт с которым работаем
        /// </summary>
        private SerialPort ComPort { get; set; }
        /// <summary>
        /// Маска отключения купюр
        /// </summary>
        private byte[] InhibitMask { get; set; }
        /// <summary>
        /// Остановить работу
        /// </summary>
        private bool Stop { get; set; }
        /// <summary>
        /// Вход групп купюр
        /// </summary>
        private Dictionary<uint, uint> Nominals { get; set; }

        /// <summary>
        /// Built by ItsYour or Init and null before either runs. Identity returns it as it is.
        /// </summary>
        private string FirmwareVersion { get; set; }
        #endregion
        /// <summary>
        /// Static, so setting MustStop on any NV instance serialises with every other instance.
        /// </summary>
        private static object Locker = new object();
        private EventHandler changeStatusHandler;
        public event EventHandler _OnChangeStatusEvent
        {
            // Lock-free add: CompareExchange installs the combined delegate only if no other
            // thread changed the list meanwhile, otherwise the loop retries.
            add
            {
                EventHandler cur = changeStatusHandler;
                EventHandler comparand;

                do
                {
                    comparand = cur;
                    EventHandler val = (EventHandler)System.Delegate.Combine(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref changeStatusHandler, val, comparand);
                }
                while (cur != comparand);
            }

            remove
            {
                EventHandler cur = changeStatusHandler;
                EventHandler comparand;

                do
                {
                    comparand = cur;
                    EventHandler val = (EventHandler)System.Delegate.Remove(comparand, value);
                    cur = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref changeStatusHandler, val, comparand);
                }
                while (cur != comparand);
            }
        }

        /// <summary>
        /// Raw access to the delegate. The setter replaces all subscribers and skips the retry
        /// loop.
        /// </summary>
        public EventHandler OnChangeStatusEvent
        {
            get { return changeStatusHandler; }
            set { changeStatusHandler = value; }
        }


        #region Public Methods

        /// <summary>
        /// Конструктор с настройками порта
        /// </summary>
        /// <param name="portName">Имя порта</param>
        /// <param name="portSettings">Экземпляр настроек порта</param>
        public NV(string portName, PortSettings portSettings)
        {
            // InhibitMask starts as two 0xFF bytes, and Init sends it unchanged through
            // SetInhibits.
            this.InhibitMask = new byte[2] { 0xFF, 0xFF };

            this.ComPort = new SerialPort(portName);
            this.ComPort.ReadTimeout = 500;
            this.ComPort.WriteTimeout = 500;

            // The port is opened here and stays claimed until Dispose or ItsYour. A port that
            // cannot be opened makes the constructor throw.
            if (!ComPort.IsOpen)
            {
                PortSettingsSetter.SetPortSettings(ComPort, portSettings);
                ComPort.Open();
            }
        }

        /// <summary>
        /// Попытка опознать валидатор
        /// </summary>
        /// <returns></returns>
        public bool ItsYour()
        {
            // The device is identified only if both Sync and GetFirmwareVersion answer OK, and the
            // firmware text is recorded along the way. The finally block closes and disposes the
            // port whatever the outcome.
            bool ItsYourValidator = false;
            KeyValuePair<NvResult, byte[]> answer;

            try
            {
                answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Sync, null));

                ItsYourValidator = (answer.Key == NvResult.OK);

                //фиксируем версию прошивки
                if (ItsYourValidator)
                {
                    answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.GetFirmwareVersion, null));

                    try
                    {
                        // The reply is upper-cased ASCII, cut to four characters when the third is
                        // '1' and to three otherwise: 'ab1cd' gives 'AB1C' and 'abxcd' gives
                        // 'ABX'. A null or too-short reply throws, and the name falls back to
                        // 'NV'.
                        FirmwareVersion = Encoding.ASCII.GetString(answer.Value).ToUpper();
                        if (FirmwareVersion[2] == '1')
                            FirmwareVersion = FirmwareVersion.Substring(0, 4);
                        else
                            FirmwareVersion = FirmwareVersion.Substring(0, 3);
                    }
                    catch (Exception) { FirmwareVersion = "NV"; }

                    ItsYourValidator = (answer.Key == NvResult.OK);
                }
            }
            catch (Exception)
            {
                ItsYourValidator = false;
            }
            finally
            {
                try
                {
                    if (ComPort.IsOpen)
                        ComPort.Close();

                    ComPort.Dispose();
                }
                catch { }
            }

            return ItsYourValidator;
        }

        /// <summary>
        /// Инициализация устройства
        /// </summary>
        public void Init()
        {
            byte[] request;

            // Each step must answer OK or Init throws, leaving the device partly configured. Only
            // the firmware query falls back to 'NV' instead of throwing.
            KeyValuePair<NvResult, byte[]> answer = NvSender.SendRequest(ComPort, NvWrapper.RequestBytes(NvCommand.Sync, null));

            if (answer.Key != NvResult.OK)
                throw new Exception("Sync not ok");

            //установка генератора
            request = new byte[] { 0xc5, 05, 0x8F, 0x3A, 0x00, 0x00, 0x0, 0x00 };
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.SetGenerator, request));

            if (answer.Key != NvResult.OK)
                throw new Exception("SetGenerator not ok");

            //установка модуля шифрования
            request = new byte[] { 0x8D, 0xA6, 0x13, 0x00, 0x00, 0x00, 0x00, 0x00 };
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.SetModulus, request));

            if (answer.Key != NvResult.OK)
                throw new Exception("SetModulus not ok");

            //установка версии протокола 
            request = new byte[] { 0x06 };
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.HostProtocolVersion, request));

            if (answer.Key != NvResult.OK)
                throw new Exception("HostProtocolVersion not ok");

            //фиксируем версию прошивки
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.GetFirmwareVersion, null));

            if (answer.Key == NvResult.OK)
            {
                try
                {
                    // Same trimming as in ItsYour.
                    FirmwareVersion = Encoding.ASCII.GetString(answer.Value).ToUpper();
                    if (FirmwareVersion[2] == '1')
                        FirmwareVersion = FirmwareVersion.Substring(0, 4);
                    else
                        FirmwareVersion = FirmwareVersion.Substring(0, 3);
                }
                catch (Exception) { FirmwareVersion = "NV"; }
            }
            else
                FirmwareVersion = "NV";

            //опрашиваем купюроприемник по его конфигурации
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.SetupRequest, null));

            if (answer.Key != NvResult.OK)
                throw new Exception("SetupRequest not ok");

            if (answer.Value[0] != 0)
                throw new Exception("it is not validator!");

            byte[] temp = new byte[2];

            //версия ИС
            Array.Copy(answer.Value, 1, temp, 0, temp.Length);
            // Bytes 1-2 and 3-4 are ASCII digits with leading zeros trimmed, and bytes 5-7 are
            // appended as text. For example '0','1','2','3' give ' v1.23'. A pair of '0'
            // characters trims to an empty string.
            FirmwareVersion = FirmwareVersion + " v" + Encoding.ASCII.GetString(temp).TrimStart(new char[] { '0' });

            Array.Copy(answer.Value, 3, temp, 0, temp.Length);
            FirmwareVersion = FirmwareVersion + '.' + Encoding.ASCII.GetString(temp).TrimStart(new char[] { '0' });

            temp = new byte[3];
            Array.Copy(answer.Value, 5, temp, 0, temp.Length);
            FirmwareVersion = FirmwareVersion + ' ' + Encoding.ASCII.GetString(temp);
            //конец версии ИС

            //подготовка к обработке купюр
            int CurrencyCount = answer.Value[11];
            // The channel count is at byte 11. The values start at byte 30 after a three-byte
            // block per channel, take four bytes each, and are read by BitConverter in machine
            // byte order. With 2 channels, channel 1 reads bytes 36-39 and channel 2 reads bytes
            // 40-43. A reply shorter than that makes Array.Copy throw.
            Nominals = new Dictionary<uint, uint>();

            for (uint i = 1; i <= CurrencyCount; i++)
            {
                temp = new byte[3];
                Array.Copy(answer.Value, 30 + ((i - 1) * 3), temp, 0, temp.Length);

                temp = new byte[4];
                Array.Copy(answer.Value, 30 + (3 * CurrencyCount) + ((i - 1) * 4), temp, 0, temp.Length);
                uint val = BitConverter.ToUInt32(temp, 0);

                // Keys run from 1 to the channel count, so a zero count leaves Nominals empty.
                Nominals.Add(i, val);
            }

            if (Nominals == null || Nominals.Count < 0)
                throw new Exception("nominals dictionary is empty!");

            //отключаем возможность ввода купюр
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.SetInhibits, InhibitMask));

            if (answer.Key != NvResult.OK)
                throw new Exception("SetInhibits not ok");
        }
        #endregion

        #region Interface implementation
        /// <summary>
        /// Тип устройства - медиаприемник
        /// </summary>
        public WalletType WT
        {
            get { return WalletType.NV; }
        }

        /// <summary>
        /// Активация устройства
        /// </summary>
        /// <returns>Удалось ли активировать</returns>
        public bool Activate()
        {
            KeyValuePair<NvResult, byte[]> answer;
            answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Enable, null));

            // True only when Enable answers OK. WorkCycle does not look at this result.
            return ((answer.Key == NvResult.OK) ? true : false);
        }

        /// <summary>
        /// Деактивация устройства
        /// </summary>
        public void DesActivate()
        {
            NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Disable, null));
        }

        /// <summary>
        /// Сбрасывает купюроприемник
        /// </summary>
        public void Reset()
        {
            // Waits 3 s and then repeats the whole Init, so any Init failure propagates to the
            // caller.
            NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Reset, null));

            Thread.Sleep(3000);

            Init();
        }

        public void Return()
        {
            // The reply is not checked. WorkCycle calls this for notes in channels missing from
            // Nominals.
            NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Reject, null));
        }

        /// <summary>
        /// Поток опроса и управления валидатора
        /// </summary>
        public void WorkCycle()
        {
            // Blocks the calling thread until MustStop is true, and if it is already true the
            // device is only disabled. Each pass looks only at the first event byte and the byte
            // after it, then sleeps 500 ms, so a stop takes effect after at most about one poll
            // plus half a second.
            pelranix.Logs.AddToProgrammerLog("NV.WorkCycle()");

            if (!Stop)
            {
                pelranix.Logs.AddToProgrammerLog("NV.WorkCycle() Start");
                Activate();

                while (!Stop)
                {
                    if (Stop)
                        break;

                    KeyValuePair<NvResult, byte[]> answer = NvSender.SendRequest(this.ComPort, NvWrapper.RequestBytes(NvCommand.Poll, null));

                    if (answer.Key == NvResult.OK && answer.Value != null && answer.Value.Length > 0)
                    {
                        // IsBusy is true after any non-empty OK poll reply and false otherwise, so
                        // it reflects only the last poll.
                        IsBusy = true;
                        NvResult res = (NvResult)answer.Value[0];

                        switch (res)
                        {
                            case NvResult.Read:
                                {
                                    uint group = answer.Value[1];

                                    // Channel 0 is left alone. Any other channel missing from
                                    // Nominals is rejected.
                                    if (!Nominals.ContainsKey(group) && group != 0)
                                        Return();
                                }
                                break;
                            case NvResult.NoteCredit:
                                {
                                    uint group = answer.Value[1];

                                    // The callback is optional. It receives Nominals[group] with
                                    // isCoin false.
                                    if (this.CallBackAddFunc != null)
                                        this.CallBackAddFunc(Nominals[group], false);
                                }
                                break;
                            case NvResult.FraudAttempt:
                                {
                                    Logs.AddMessageToLog("Прием купюры: подозрение на мошенничество!");
                                }
                                break;
                        }
                    }
                    else
                        IsBusy = false;

                    Thread.Sleep(500);
                }
            }

            // Runs only after a normal stop. An exception inside the loop, such as a channel
            // missing from Nominals on credit, leaves WorkCycle without disabling the device.
            DesActivate();
            pelranix.Logs.AddToProgrammerLog("NV.WorkCycle() Stop");
        }
        #endregion

        #region IWallet Members
        /// <summary>
        /// Коллбэк на добавление денег на кассу
        /// </summary>
        public AddToSumm CallBackAddFunc { get; set; }

        /// <summary>
        /// Коллбэк на проверку можно ли принимать купюру
        /// </summary>
        public SummForTest CallBackTestFunc { get; set; }

        public BillCanBeAccepted IfBillCanBeAccepted { get; set; }

        /// <summary>
        /// Отключить устройство
        /// </summary>
        public bool MustStop
        {
            get
            {
                return Stop;
            }
            set
            {
                lock (Locker)
                {
                    Stop = value;
                }
            }
        }

        #endregion


        #region IBillAcceptExtend Members


        public bool IsBusy
        {
            get;
            private set;
        }

        #endregion

        #region IDevice Members


        public byte[] Buffer
        {
            get;
            set;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Close and Dispose errors are swallowed, which also covers a port already disposed by
        /// ItsYour.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.ComPort.Close();
                this.ComPort.Dispose();
            }
            catch { }
        }

        #endregion

        #region IWallet Members

        /// <summary>
        /// Returns FirmwareVersion as Init builds it: the trimmed firmware name, ' v' with the
        /// version digits, and the three setup characters. It is null before ItsYour or Init.
        /// </summary>
        public string Identity()
        {
            return this.FirmwareVersion;
        }

        #endregion
    }
}
