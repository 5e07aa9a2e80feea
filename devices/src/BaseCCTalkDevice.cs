/*
 * Drives a ccTalk coin acceptor through one static CCTalkClient that every instance shares, so
 * whichever method last assigns client.Port decides which serial port is used. RecognizeDevice or
 * PrepareVendorInformation identifies the device and stores its product code and software revision
 * in static properties. GetCoinValues reads a label for each of 16 channels into a
 * channel-to-nominal table and, when needOverrideMask is set, an inhibit mask. Init then writes
 * mInhibitMask, keeps acceptance closed and records the event counter, and Activate opens
 * acceptance. WorkCycle polls events under a static lock and raises OnGetCoin until DesActivate
 * sets MustStop, with subclasses supplying GetNominalByChannel.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ClientServer;
using devices.CCTalk;
using devices.HardBinding;
using pelranix;

namespace devices
{
    public class BaseCCTalkDevice : ComPortDevice, ICoinSolve
    {
        /// <summary>
        /// Country whose label scaling GetCoinValues applies and that subclasses use to pick
        /// fallback channel maps.
        /// </summary>
        protected Country mCountry;
        /// <summary>
        /// Two-byte channel bitmap sent by Init, low byte first; bit i-1 enables channel i.
        /// </summary>
        protected byte[] mInhibitMask;
        /// <summary>
        /// When true, a successful GetCoinValues replaces mInhibitMask with a mask of the channels
        /// it recognized.
        /// </summary>
        protected bool needOverrideMask = false;

        /// <summary>
        /// Last event counter read from the device; 0 means none seen yet, and Init and Activate
        /// reseed it.
        /// </summary>
        private int ECounter = 0;
        /// <summary>
        /// Shared by all instances and by the static detection methods.
        /// </summary>
        static CCTalkClient client = new CCTalkClient();
        /// <summary>
        /// Channel 1..16 to nominal, built by GetCoinValues; null before it runs and after any
        /// failed channel read.
        /// </summary>
        protected Dictionary<int, int> mCoinValues;
        bool ThreadMustBeStop;

        public static CCTalkClient Client
        {
            get { return client; }
        }

        /// <summary>
        /// Product code of the last device whose product code was read; static, so shared by all
        /// instances.
        /// </summary>
        public static string DeviceName { get; private set; }

        /// <summary>
        /// Software revision of the last device identified; subclasses pick fixed channel maps by
        /// it.
        /// </summary>
        public static string BuildCode { get; private set; }
        public bool IsBusy { get; private set; }
        /// <summary>
        /// Static lock shared by every instance; it keeps each WorkCycle poll and DesActivate's
        /// setting of the stop flag apart.
        /// </summary>
        static object locker = new object();

        public BaseCCTalkDevice(string pname, Country country, PortSettings settings = null)
            : base(pname, DeviceType.coinAddapter, true)
        {
            mCountry = country;

            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            else
            {
                // Without settings the port gets ccTalk's usual 9600 baud, no parity and one stop
                // bit, with 500 ms read and write timeouts.
                CPort.BaudRate = 9600;
                CPort.Parity = Parity.None;
                CPort.StopBits = StopBits.One;
                CPort.DtrEnable = false;
                CPort.ReadTimeout = CPort.WriteTimeout = 500;
            }
        }

        /// <summary>
        /// Sends through the shared client and checks the reply against the answer type that
        /// CDescription.AnswerData lists for the command. Type None needs an ACK (one zero byte),
        /// and Data or Date needs more bytes than the listed size. On success the first byte is
        /// dropped, so an ACK comes back as an empty array; for example, size 1 and a 2-byte reply
        /// leave 1 byte. maxAttempCount goes to Send2 unchanged.
        /// </summary>
        private bool Send(SRequest aRequest, out byte[] aAnswer, int maxAttempCount = 1)
        {
            SAnswerData aad = CDescription.AnswerData[aRequest.command];

            // Zero means no timeout was chosen, so 500 ms is used.
            if (aRequest.timeout == 0)
                aRequest.timeout = 500;
            if (!client.Send2(aRequest, out aAnswer, maxAttempCount))
                return false;

            bool IsAck = aAnswer != null && aAnswer.Length == 1 && aAnswer[0] == 0;

            if (aad.DT == EDeviceType.None && !IsAck)
                return false;

            if (aad.DT == EDeviceType.Data || aad.DT == EDeviceType.Date)
                if (aad.size >= aAnswer.Length)
                    return false;

            aAnswer = aAnswer.Skip(1).Take(aAnswer.Length - 1).ToArray();
            return true;
        }

        /// <summary>
        /// Maps a channel to a nominal for CheckForEvents. The base throws NotImplementedException,
        /// so a subclass must override it before WorkCycle sees a coin, or the exception ends the
        /// loop.
        /// </summary>
        virtual protected int GetNominalByChannel(int channel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// data[0] is the device event counter. The method returns true when it moved, and then
        /// reports the summed nominal of the new events, each a channel byte followed by an error
        /// code that is used when the channel is 0.
        /// </summary>
        private bool CheckForEvents(byte[] data, out int nominal, out int ErrCode, out bool needReset)
        {
            nominal = ErrCode = 0;
            needReset = false;

            int newCounter = data[0];

            // A zero counter is what the device reports after a reset. If a nonzero value had been
            // seen, needReset tells WorkCycle to run Init and Activate again.
            if (newCounter == 0)
            {
                if (ECounter != 0)
                    needReset = true;
                ECounter = 0;
                return false; // нет новых событий
            }

            if (newCounter == ECounter)
                return false; // нет новых событий

            // The counter runs 1..255 and skips 0, so the number of new events is counted
            // modulo 255, which also covers the wraparound.
            int count = (newCounter - ECounter + 255) % 255;
            // Example: ECounter 254 and newCounter 2 give (2 - 254 + 255) % 255 = 3 events,
            // numbered 255, 1 and 2.
            ECounter = newCounter;
            // Event k is the pair data[1+2k], data[2+2k]. The bound on data.Length stops the loop
            // when more events were missed than the reply holds, and those events are lost.
            for (int k = 0; k < count && 2 + 2 * k < data.Length; k++)
            {
                int channel = data[1 + 2 * k];
                // Channel 0 marks an error event; only the first error code found is returned.
                if (channel != 0)
                    nominal += GetNominalByChannel(channel);
                else if (ErrCode == 0)
                    ErrCode = data[2 + 2 * k];
            }
            return true;
        }

        /// <summary>
        /// Configures and opens the given port and makes it the shared client's port, which
        /// redirects every instance. It needs an ACK to a simple poll and a manufacturer reply
        /// matching "coin acceptor", then collects the product code, serial number and software
        /// revision. DeviceInfo joins the four texts with spaces, and any failed exchange returns
        /// false with DeviceInfo partly filled.
        /// </summary>
        public static bool RecognizeDevice(SerialPort sp, out string DeviceInfo)
        {
            byte[] answer = null;
            string s = null;
            DeviceInfo = string.Empty;

            sp.BaudRate = 9600;
            sp.ReadTimeout = 500;
            sp.WriteTimeout = 500;
            sp.StopBits = StopBits.One;
            sp.Parity = Parity.None;
            sp.DtrEnable = false;
            if (!sp.IsOpen)
                sp.Open();
            client.Port = sp;

            bool simpleAck = client.Send2(new SRequest(Command.Simple_POLL), out answer, 1);
            bool IsAck = simpleAck && answer != null && answer.Length == 1 && answer[0] == 0;
            if (!IsAck)
                return false;

            if (!client.Send2(new SRequest(Command.REQUEST_MANUFACTURER_ID), out answer, 1))
                return false;
            // Send2 returns the raw reply, so the text starts at index 1, skipping the byte that
            // Send would strip.
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            if (!Regex.IsMatch(s, "[cC]oin ?[aA]cceptor"))
                return false;
            DeviceInfo += s + " ";

            if (!client.Send2(new SRequest(Command.REQUEST_PRODUCT_CODE), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            DeviceName = s;
            DeviceInfo += s;

            if (!client.Send2(new SRequest(Command.REQUEST_SERIAL_NUMBER), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            DeviceInfo += " " + s;

            if (!client.Send2(new SRequest(Command.REQUEST_SOFTWARE_REVISION), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            BuildCode = s;
            DeviceInfo += " " + s;

            return true;
        }

        /// <summary>
        /// Asks the device about each channel 1..16 and turns the three-byte label at answer bytes
        /// 2..4 into a nominal. A channel whose request fails still gets nominal 0 in the table,
        /// but it makes the method return false and drop the table. The mask is stored only when
        /// every channel succeeded and needOverrideMask is set.
        /// </summary>
        virtual public bool GetCoinValues()
        {
            byte[] answer0 = null;
            SRequest req = new SRequest(Command.ROUTE_CODE);
            mCoinValues = new Dictionary<int, int>();
            bool ok = true;
            int mask = 0;

            try
            {
                client.Port = CPort;
                for (byte i = 1; i <= 16; i++)
                {
                    int nominal = 0;
                    req.data = new byte[] { i };
                    if (Send(req, out answer0))
                    {
                        string str0 = ASCIIEncoding.ASCII.GetString(answer0, 0, 2);

                        // A letter in the label scales it by a power of ten (K 3, M 6, G 9, m -3),
                        // plus its position j minus 2, and is removed before parsing. Example:
                        // "1K0" has K at j=1, giving 3 + 1 - 2 = 2 and the text "10". "10K" gives
                        // 3 and "10", and "500" has no letter and exponent 0.
                        byte[] coinLabel = answer0.Skip(2).Take(3).ToArray();
                        String label = ASCIIEncoding.ASCII.GetString(coinLabel);
                        String strLabel = label;

                        int yenCount = 0;
                        
                        for (int j = 0; j < 3; j++)
                        {
                            // Digits and any byte up to '9' are kept; other letters are removed
                            // without changing the exponent.
                            if (coinLabel[j] <= '9')
                                continue;

                            char s = (char)coinLabel[j];
                            if (s == 'K') // (K)  Kilo-	1,000       3
                            {
                                yenCount += (3 + j - 2);
                            }
                            else if (s == 'M') // (M)  Mega-	1,000,000   6
                            {
                                yenCount += (6 + j - 2);
                            }
                            else if (s == 'G') // (G)	 Giga-	10^9       9
                            {
                                yenCount += (9 + j - 2);
                            }
                            else if (s == 'm') // (m)  milli-	0.001		-3
                            {
                                yenCount += (-3 + j - 2);
                            }
                            // j - 3 + Length is the original position j counted from the end, so
                            // it still points at the right character after earlier letters were
                            // removed.
                            strLabel = strLabel.Remove(j - 3 + strLabel.Length, 1);
                        }
                        int iLabel = 0;
                        if (int.TryParse(strLabel, out iLabel))
                        {
                            // Armenia and Russia divide by 100: "1K0" gives 10 * 10^2 / 100 = 10,
                            // and "500" gives 5. Kazakhstan uses the value as is, so "1K0" gives
                            // 1000. Other countries, and labels that still do not parse, get 0.
                            if ((this.mCountry == Country.Armenia) || (this.mCountry == Country.Russia))
                            {
                                double massk = Math.Pow(10d, yenCount) / 100d;
                                nominal = (int)(iLabel * massk);
                            }
                            else if (this.mCountry == Country.Kazakhstan)
                            {
                                double massk = Math.Pow(10d, yenCount);
                                nominal = (int)(iLabel * massk);
                            }
                            else
                                nominal = 0;
                        }
                        Logs.AddToProgrammerLog(string.Format("Channel={0},Nominal={1},Label={2}", i, nominal, label));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Channel={0},SenderError={1}", i, client.LastErrorId));
                        ok = false;
                    }
                    mCoinValues.Add(i, nominal);
                    // Example: a nonzero nominal on channel 3 sets bit 2 (0x04 in the low byte),
                    // and channel 9 sets bit 0 of the high byte. Kazakhstan enables only channels
                    // worth more than 5.
                    if ((this.mCountry == Country.Armenia) || (this.mCountry == Country.Russia))
                    {
                        if (nominal > 0)
                            mask |= 1 << (i - 1);
                    }
                    else if ((this.mCountry == Country.Kazakhstan) && (nominal > 5))
                    {
                        mask |= 1 << (i - 1);
                    }
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("BaseCCTalkDevice.GetCoinValues", e);
                ok = false;
            }

            // A failed channel or an exception leaves mCoinValues null, and CoinSolveMicrocoinSP
            // then falls back to its fixed map.
            if (!ok)
                mCoinValues = null;
            else
            {
                if (this.needOverrideMask)
                {
                    mInhibitMask = new byte[2] { (byte)(mask & 0xff), (byte)(mask >> 8) };
                    Logs.AddToProgrammerLog(string.Format("InghibitMask=[{0:x2}, {1:x2}]", mask & 0xff, mask >> 8));
                }
            }
            return ok;
        }

        /// <summary>
        /// Must follow the step that fills mInhibitMask. It writes the mask, then sets master
        /// inhibit to 0 so nothing is accepted until Activate, then reads the status to seed the
        /// counter. It stops at the first failed step.
        /// </summary>
        public bool Init()
        {
            byte[] answer = null;
            client.Port = CPort;

            /// set mask
            SRequest rInhibitMask = new SRequest(Command.MODIFY_INHIBIT_STATUS);
            rInhibitMask.data = mInhibitMask;
            if (!Send(rInhibitMask, out answer))
                return false;

            /// modify master inhibit
            {
                SRequest req = new SRequest(Command.MODIFY_MASTER_INHIBIT_STATUS);
                req.data = new byte[] { 0 };
                rInhibitMask = req;
            }
            if (!Send(rInhibitMask, out answer))
                return false;

            /// clear events
            SRequest req1 = new SRequest(Command.GET_LAST_STATUS);
            if (!Send(req1, out answer))
                return false;
            // Taking the current counter means events buffered before Init are not reported as new
            // coins.
            ECounter = answer[0];

            return true;
        }

        /// <summary>
        /// Sets master inhibit to 1 so coins are accepted, then reseeds the event counter for the
        /// same reason as Init.
        /// </summary>
        public bool Activate()
        {
            byte[] answer = null;
            SRequest req = new SRequest(Command.MODIFY_MASTER_INHIBIT_STATUS);
            req.data = new byte[] { 1 };
            if (!Send(req, out answer))
            {
                Logs.AddToProgrammerLog("activation fail");
                return false;
            }

            req = new SRequest(Command.GET_LAST_STATUS);
            if (!Send(req, out answer))
            {
                Logs.AddToProgrammerLog("get_last_status fail");
                return false;
            }

            ECounter = answer[0];
            return true;
        }

        /// <summary>
        /// MustStop is set under the lock, so a poll already running finishes first; the 200 ms
        /// pause equals WorkCycle's sleep between polls. Master inhibit 0 is then sent with up to
        /// two attempts. Nothing here clears MustStop, so it must be set false before WorkCycle is
        /// started again.
        /// </summary>
        public bool DesActivate()
        {
            byte[] answer = null;
            lock (locker)
            {
                MustStop = true;
            }
            Thread.Sleep(200);

            SRequest req = new SRequest(Command.MODIFY_MASTER_INHIBIT_STATUS);
            req.data = new byte[] { 0 };
            bool ok = Send(req, out answer, 2);

            if (!ok)
                Logs.AddToProgrammerLog(string.Format("desactivate fail; LastErrorId={0}", client.LastErrorId));
            return ok;
        }

        /// <summary>
        /// Both replies are ignored; WorkCycle follows this with Init and Activate.
        /// </summary>
        public void Reset()
        {
            byte[] answer = null;
            SRequest req1 = new SRequest(Command.REQUEST_CASH_INFORMATION);
            Send(req1, out answer);

            req1 = new SRequest(Command.RESET_DEVICE);
            Send(req1, out answer);
        }

        public bool PrepareVendorInformation(out string DeviceInfo)
        {
            byte[] answer = null;
            string s = null;
            DeviceInfo = string.Empty;

            bool simpleAck = client.Send2(new SRequest(Command.Simple_POLL), out answer, 1);
            bool IsAck = simpleAck && answer != null && answer.Length == 1 && answer[0] == 0;
            if (!IsAck)
                return false;

            if (!client.Send2(new SRequest(Command.REQUEST_MANUFACTURER_ID), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            if (!Regex.IsMatch(s, "[cC]oin ?[aA]cceptor"))
                return false;
            DeviceInfo += s + " ";

            if (!client.Send2(new SRequest(Command.REQUEST_PRODUCT_CODE), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            DeviceName = s;
            DeviceInfo += s;

            if (!client.Send2(new SRequest(Command.REQUEST_SERIAL_NUMBER), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            DeviceInfo += " " + s;

            if (!client.Send2(new SRequest(Command.REQUEST_SOFTWARE_REVISION), out answer, 1))
                return false;
            s = ASCIIEncoding.ASCII.GetString(answer, 1, answer.Length - 1);
            BuildCode = s;
            DeviceInfo += " " + s;

            return true;
        }

        /// <summary>
        /// Checked twice per loop by WorkCycle; once true, the loop exits.
        /// </summary>
        public bool MustStop
        {
            get { return ThreadMustBeStop; }
            set { ThreadMustBeStop = value; }
        }

        EventHandler _OnGetCoin;
        public EventHandler OnGetCoin
        {
            get { return _OnGetCoin; }
            set { _OnGetCoin = value; }
        }
        /// <summary>
        /// Polls the event counter every 200 ms until MustStop. Each poll that finds coins raises
        /// OnGetCoin once with their summed nominal. Any exception ends the loop, and it is only
        /// logged.
        /// </summary>
        public void WorkCycle()
        {
            SRequest req = new SRequest(Command.GET_LAST_STATUS);
            byte[] answer = null;
            try
            {
                while (!MustStop)
                {
                    // The second MustStop check inside the lock lets DesActivate stop the loop
                    // between polls rather than in the middle of one.
                    lock (locker)
                    {
                        if (!MustStop)
                        {
                            bool ok = Send(req, out answer);
                            if (ok)
                            {
                                int nominal, errCode;
                                bool needReset;
                                if (CheckForEvents(answer, out nominal, out errCode, out needReset))
                                {
                                    // Events that are all errors or zero-nominal channels raise
                                    // nothing.
                                    if (nominal > 0)
                                    {
                                        var ea = new CoinSolveEventArgsEx(1, nominal);

                                        if (OnGetCoin != null)
                                        {
                                            OnGetCoin(this, ea);
                                        }

                                    }
                                }
                                else
                                {
                                    // The cycle runs only while acceptance is on, so after Init
                                    // closes the master inhibit it is opened again.
                                    if (needReset && Init())
                                        Activate();
                                }
                            }
                            else
                            {
                                // Client error 4 triggers a device reset followed by Init, and
                                // acceptance is opened again as after a restart.
                                if (client.LastErrorId == 4)
                                {
                                    Reset();
                                    if (Init())
                                        Activate();
                                }
                            }
                        }
                        else
                            return;
                    }
                    // Sleeping outside the lock gives DesActivate its chance to take it.
                    Thread.Sleep(200);
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("Coin Acceptor WorkCycle() error", e);
            }
        }
    }
}
