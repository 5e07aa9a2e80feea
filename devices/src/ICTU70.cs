/*
 * Drives a serial bill validator that takes one-byte commands and answers with status bytes.
 * Create hands out at most one instance per process, and ItsYour identifies the device by sending
 * the status poll and looking for the enable or disable code. After Activate acknowledges and
 * enables the device, WorkCycle runs on the caller's thread. Each pass it polls status, re-enables
 * the device after disable or error codes, and turns an escrow code plus a bill-type byte into a
 * country-specific amount. It then asks IfBillCanBeAccepted, acknowledges, waits for the stacked
 * code and credits through CallBackAddFunc. MustStop is the flag shared with the caller that ends
 * the loop; the loop clears it and disables the device on exit.
 */
using System;
using ClientServer;
using System.Threading;
using System.IO.Ports;
using pelranix;

namespace devices 
{
    using devices.HardBinding;

    /// <summary>
    /// Driver for a single-byte-command bill validator, polled with GetStay. Only one instance per
    /// process can be created, through Create.
    /// </summary>
    public class ICTU70 : ComPortDevice, IWallet
    {
        #region members

        /// <summary>
        /// Selects the denomination table in WorkCycle; only RUS and KAZ have tables, so under any
        /// other country summ stays 0 and an escrowed note is sent back.
        /// </summary>
        private ClientServer.Country CurrentCountry { get; set; }

        /// <summary>
        /// Raised with an EventArgsValidator carrying two ValidatorState values; the
        /// OnChangeStatusEvent property reads and writes the same delegate.
        /// </summary>
        public event EventHandler _OnChangeStatusEvent;
        
        // для обращения из внешних объектов
        WalletType _WT = WalletType.ICT;

        /// <summary>
        /// Reads fill up to 10 bytes, and the polling loop looks at bytes 0 to 2 for status codes.
        /// </summary>
        public Byte[] buffer = new byte[20];
        const int SIZE = 256;
        const byte DEFAULT_LENGTH_COMMAND = 1;

        // команды для работы с устройством
        static byte[] CommandSendACK = new byte[] { 2 };
        /// <summary>
        /// Each command is one byte written as a one-element array; GetStay is the status poll
        /// whose reply WorkCycle and ItsYour inspect.
        /// </summary>
        static byte[] CommandGetStay = new byte[] { 12 };
        static byte[] CommandReset = new byte[] { 48 };
        static byte[] CommandEnableAll = new byte[] { 62 };       
        static byte[] CommandReturn = new byte[] { 15 };
        static byte[] CommandDisable = new byte[] { 94 };

        /// <summary>
        /// WorkCycle and ItsYour compare raw literals with these values rather than using the enum,
        /// so editing a value here does not change any check.
        /// </summary>
        private enum ICTStatus : byte
        {
            POWERUP1 = 0x80,
            POWERUP2 = 0x8F,
            COMMUNICERROR = 0x26,
            ESCROW = 0x81,
            BILLTYPE1 = 0x40,
            BILLTYPE2 = 0x41,
            BILLTYPE3 = 0x42,
            BILLTYPE4 = 0x43,
            BILLTYPE5 = 0x44,
            BILLTYPE6 = 0x45,
            BILLTYPE7 = 0x46,
            STACKED = 0x10,
            BILLACCEPTFAIL = 0x11,
            STACKMOTORFAILURE = 0x20,
            CHECKSUMERROR = 0x21,
            BILLJAM = 0x22,
            BILLREMOVE = 0x23,
            STACKEROPEN = 0x24,
            SENSORPROBLEM = 0x25,
            BILLFISH = 0x27,
            STACKERPROBLEM = 0x28,
            BILLREJECT = 0x29,
            INVALIDCOMMAND = 0x2A,
            ERRORSTATUSISEXCLUSION = 0x2F,
            ENABLE = 0x3E,
            DISABLE = 0x5E
        }

        /// <summary>
        /// Set by the first Create and never cleared, so every later Create returns null.
        /// </summary>
        private static bool Used;
        #endregion

        #region Initialization



        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        ICTU70(string PName, ClientServer.Country country)
            : base(PName, DeviceType.BillValidator, true)
        { CurrentCountry = country; }

        ICTU70()
            : base(null, DeviceType.None, true) { }

        /// <summary>
        /// Clears only the first 10 bytes, which is the length every read uses.
        /// </summary>
        void ClearInnerBuffer()
        {
            // Zeroing before each poll keeps codes from the previous reply from being matched
            // again.
            for (int i = 0; i < 10; i++)
                buffer[i] = 0x00;
        }

        /// <summary>
        /// The first call returns a new instance; every later call, with any port or country,
        /// returns null. For example, Create for RUS followed by Create for KAZ gives null the
        /// second time.
        /// </summary>
        public static ICTU70 Create(string PName, ClientServer.Country country)
        {
            if (!Used)
            {
                Used = true;
                return new ICTU70(PName, country);
            }

            return null;
        }

        // создание объекта с настраиваемыми параметрами данных
        public static ICTU70 Create(string PName, ClientServer.Country country, PortSettings settings)
        {
            if (!Used)
            {
                Used = true;
                ICTU70 dev = new ICTU70(PName, country);
                // Port settings are applied to the new instance's port before it is returned, so
                // they are in place before Activate.
                PortSettingsSetter.SetPortSettings(dev.CPort, settings);
                return dev;
            }

            return null;
        }

        /// <summary>
        /// Проверяет, является ли подключенное устройство устройством ICT.
        /// </summary>
        /// <param name="sp">COM-порт, к которому подключено устройство</param>
        /// <returns>true, если устройство ответило состоянием ENABLE или DISABLE</returns>
        public static bool ItsYour(SerialPort sp)
        {
            // Starts at 0, which matches neither accepted code, so a failed write or read ends in
            // false.
            int response = 0;

            try
            {
                // A failed write is swallowed and the read is still attempted.
                sp.Write(CommandGetStay, 0, CommandGetStay.Length);
            }
            catch { }

            try
            {
                // Only the first byte of the reply is examined; any further bytes stay unread on
                // the port.
                response = sp.BaseStream.ReadByte();
                System.Threading.Thread.Sleep(50);
            }
            catch (Exception)
            {
      
            }
            

            // 0x3E and 0x5E are ENABLE and DISABLE in ICTStatus; any other first byte, including
            // an error status, means the device is not recognised.
            if ((response == 0x3E) || (response == 0x5E))
            {
                return true;  
            }
            return false;
             
        }
        #endregion

        #region IWallet Implementation

        /// <summary>
        /// Backed by a plain field with no lock; WorkCycle checks it at the top of each poll and in
        /// the stack-read retry loop, and sets it back to false when the loop ends.
        /// </summary>
        public bool MustStop
        {
            get
            {
                return ThreadMustBeStopped;
            }
            set
            {
                ThreadMustBeStopped = value;
            }
        }
        

        /// <summary>
        /// Exposes the same array that WorkCycle and Activate read into, so its contents change
        /// while the loop runs.
        /// </summary>
        public Byte[] Buffer
        {
            get
            {
                return buffer;
            }
            set
            {
                buffer = value;
            }
        }

        #region Methods

        public BillCanBeAccepted IfBillCanBeAccepted
        {
            get
            {
                return _BCBA;
            }
            set
            {
                _BCBA = value;
            }
        }

        private AddToSumm _CB;
        private SummForTest _CBT;
        private BillCanBeAccepted _BCBA;
        /// <summary>
        /// Written by MustStop and read by WorkCycle on another thread.
        /// </summary>
        private bool ThreadMustBeStopped;
        /// <summary>
        /// True only from an escrow or stacked code to the end of that poll pass; every pass ends
        /// by clearing it.
        /// </summary>
        private bool _Is_Busy;

        /// <summary>
        /// Reads and writes the event's delegate directly, so assigning a value replaces every
        /// handler added through _OnChangeStatusEvent.
        /// </summary>
        public EventHandler OnChangeStatusEvent
        {
            get
            {
                return _OnChangeStatusEvent;
            }

            set
            {
                _OnChangeStatusEvent = value;
            }
        }

        /// <summary>
        /// Sequence: ACK, then enable all, then a status poll read into buffer. Errors are
        /// swallowed and the method always returns true.
        /// </summary>
        public bool Activate()
        {
            try
            {
                ClearBuffer();
                Write(CommandSendACK);
                System.Threading.Thread.Sleep(50);
                Write(CommandEnableAll);
                System.Threading.Thread.Sleep(50);
                Write(CommandGetStay);
                // The status reply lands in buffer but is not inspected here; WorkCycle clears and
                // refills it on its first poll.
                this.Read(buffer, 10);
                System.Threading.Thread.Sleep(50);
            }
            catch
            {              
            }
           return true;
        }

        /// <summary>
        /// A single disable command with errors swallowed; WorkCycle calls this when its loop ends
        /// normally.
        /// </summary>
        public void DesActivate()
        {
            try
            {
                Write(CommandDisable);
                System.Threading.Thread.Sleep(20);
            }
            catch
            { }

        }  

        /// <summary>
        /// Poll loop: it asks for status every cycle, reacts to a status code found in byte 0 or
        /// byte 1, then handles an escrowed note and credits it. Stopping clears MustStop and
        /// disables the validator.
        /// </summary>
        public void WorkCycle() 
        {
            try 
            {
                uint summ;
                // Tells the status-change step to raise an event this pass; only escrow and
                // stacked codes set it.
                bool added = false;

                // This pair of states goes into EventArgsValidator as the previous and current
                // state.
                byte oldState = 0;
                byte oldState1 = 0;

                // b is set after an escrow code and c after a stacked code; on a later enable code
                // they choose a state pair while added is cleared.
                bool b = false;
                bool c = false;
                _Is_Busy = false;

                while (!ThreadMustBeStopped)
                {
                    ClearInnerBuffer();

                    // Each status code is matched in byte 0 or byte 1, since a reply may start
                    // with another byte.
                    Write(CommandGetStay);

                    System.Threading.Thread.Sleep(20);
                    Read(buffer, 10);
                    System.Threading.Thread.Sleep(20);
                    
                    // Cleared every pass; only escrow and stacked codes set it again below.
                    _Is_Busy = false;

                    // enable
                    if ((buffer[0] == 62) || (buffer[1] == 62))
                    {
                        // added is cleared here, so an enable code alone raises no status change;
                        // the chosen states are overwritten if escrow or stacked appears later in
                        // this pass.
                        if(b)
                        {
                            oldState = (byte)ValidatorState.Stacking; 
                            oldState1 = (byte)ValidatorState.Accepting; 
                            added = false;

                            b = true;
                            c = false;

                            _Is_Busy = false; 
                        }

                        if (c)
                        {
                            oldState = (byte)ValidatorState.Stacking;
                            oldState1 = (byte)ValidatorState.Idling;
                            added = false;

                            b = false;
                            c = true;
                            _Is_Busy = false;
                        }
                                        
                    }
                    
                    // disable
                    if ((buffer[0] == 94) || (buffer[1] == 94))
                    {
                        // A disabled validator is re-enabled and polled again; the new reply
                        // overwrites buffer, so every check below sees the fresh status, not the
                        // disable code.
                        Write(CommandEnableAll);

                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                                                
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);

                        System.Threading.Thread.Sleep(20);
                    }

                    // bill jam
                    if ((buffer[0] == 0x22) || (buffer[1] == 0x22))
                    {
                        // resend
                        Write(CommandEnableAll);

                        // Same recovery as for disable: enable, poll, and re-read so the checks
                        // below work on the new reply.
                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                                                
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);

                        System.Threading.Thread.Sleep(20);

                        _Is_Busy = false;
                    }

                    // bill accept fail
                    if ((buffer[0] == 0x11) || (buffer[1] == 0x11))
                    {
                        // An accept failure gets the same enable-and-repoll recovery as a jam.
                        Write(CommandEnableAll);

                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);

                        System.Threading.Thread.Sleep(20);

                        _Is_Busy = false;
                    }


                    // bill reject
                    if ((buffer[0] == 0x29) || (buffer[1] == 0x29))
                    {
                        // A reject only clears busy; no command is sent, and the next poll
                        // continues as usual.
                        _Is_Busy = false;
                    }

                    // checksum error
                    if ((buffer[0] == 0x21) || (buffer[1] == 0x21))
                    {
                        // Checksum, communication, sensor, stacker and motor codes below all get
                        // the same enable-and-repoll recovery.
                        Write(CommandEnableAll);

                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);
                        System.Threading.Thread.Sleep(20);

                        _Is_Busy = false;
                    }

                    // comminucation error
                    if ((buffer[0] == 0x26) || (buffer[1] == 0x26))
                    {
                        Write(CommandEnableAll);
                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);
                        System.Threading.Thread.Sleep(20);
                    }

		            // bill stacked
                    if ((buffer[0] == 0x10) || (buffer[1] == 0x10))
                    {
                        // Stacked sets c, so a later enable code picks the Stacking and Idling
                        // pair.
                        oldState = (byte)ValidatorState.Accepting;
                        oldState1 = (byte)ValidatorState.Idling;
                        added = true;

                        b = false;
                        c = true;
                        _Is_Busy = true;
                    }

                    // escrow (bill acceptedd)
                    if ((buffer[0] == 0x81) || (buffer[1] == 0x81))
                    {
                        // Escrow is checked after stacked, so when both appear in bytes 0 and 1
                        // the escrow state pair wins.
                        oldState = (byte)ValidatorState.Stacking;
                        oldState1 = (byte)ValidatorState.Accepting;
                        added = true;

                        b = true;
                        _Is_Busy = true;
                    }

                    // sensor problem
                    if ((buffer[0] == 0x25) || (buffer[1] == 0x25))
                    {
                        Write(CommandEnableAll);
                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);
                        System.Threading.Thread.Sleep(20);
                    }

                    // stacker problem
                    if ((buffer[0] == 0x28) || (buffer[1] == 0x28))
                    {
                        Write(CommandEnableAll);
                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);
                        System.Threading.Thread.Sleep(20);
                    }

                    // stacker motor failure
                    if ((buffer[0] == 0x20) || (buffer[1] == 0x20))
                    {
                        Write(CommandEnableAll);
                        System.Threading.Thread.Sleep(20);
                        Write(CommandGetStay);
                        System.Threading.Thread.Sleep(20);
                        Read(buffer, 10);
                        System.Threading.Thread.Sleep(20);
                    }
                    
                    //изменение статуса
                    if (added == true)
                    {
                        // Built from the pair chosen by the last escrow or stacked branch in this
                        // pass.
                        EventArgsValidator eav =
                          new EventArgsValidator((ValidatorState)oldState, (ValidatorState)oldState1);

                        // Invoked without a null check; with no handler this throws, and the outer
                        // catch ends the work cycle.
                        OnChangeStatusEvent(this, eav);
                    }
                                      
                    // Reset so each escrow or stacked code raises one status change per pass.
                    added = false;
                    summ = 0;
                   
                    // если получена купюра с подходящим кодом, то прибавляем ее
                    if ((buffer[0] == 0x81) || (buffer[1] == 0x81))
                    {
                       
                        if (CurrentCountry == ClientServer.Country.RUS)
                        {
                            // The bill-type byte follows the escrow code: with 0x81 in byte 0 it
                            // is byte 1, with 0x81 in byte 1 it is byte 2. For example 0x81 0x42
                            // gives 100, and 0x00 0x81 0x43 gives 500. Code 0x46 has no RUS value
                            // and leaves 0.
                            if ((buffer[1] == 0x40) || ((buffer[1] == 0x81) && (buffer[2] == 0x40)))
                                summ = 10;
                            if ((buffer[1] == 0x41) || ((buffer[1] == 0x81) && (buffer[2] == 0x41)))
                                summ = 50;
                            if ((buffer[1] == 0x42) || ((buffer[1] == 0x81) && (buffer[2] == 0x42)))
                                summ = 100;
                            if ((buffer[1] == 0x43) || ((buffer[1] == 0x81) && (buffer[2] == 0x43)))
                                summ = 500;
                            if ((buffer[1] == 0x44) || ((buffer[1] == 0x81) && (buffer[2] == 0x44)))
                                summ = 1000;
                            if ((buffer[1] == 0x45) || ((buffer[1] == 0x81) && (buffer[2] == 0x45)))
                                summ = 5000;
                        }

                        if (CurrentCountry == ClientServer.Country.KAZ)
                        {
                            // KAZ starts at 0x41, so 0x40 leaves 0; for example 0x81 0x46 gives
                            // 10000.
                            if ((buffer[1] == 0x41) || ((buffer[1] == 0x81) && (buffer[2] == 0x41)))
                                summ = 200;
                            if ((buffer[1] == 0x42) || ((buffer[1] == 0x81) && (buffer[2] == 0x42)))
                                summ = 500;
                            if ((buffer[1] == 0x43) || ((buffer[1] == 0x81) && (buffer[2] == 0x43)))
                                summ = 1000;
                            if ((buffer[1] == 0x44) || ((buffer[1] == 0x81) && (buffer[2] == 0x44)))
                                summ = 2000;
                            if ((buffer[1] == 0x45) || ((buffer[1] == 0x81) && (buffer[2] == 0x45)))
                                summ = 5000;
                            if ((buffer[1] == 0x46) || ((buffer[1] == 0x81) && (buffer[2] == 0x46)))
                                summ = 10000;
                        }

                        // Invoked without a null check; the callback may refuse a denomination,
                        // and the note is then returned.
                        if (!IfBillCanBeAccepted(summ))
                        {
                            // Return sends the return command, and zeroing summ keeps the note
                            // from being credited.
                            this.Return(); 
                            summ = 0; 
                        }

                        else
                            if (summ != 0)
                            {
                                //сообщаем, что купюру можно принимать
                                EventArgsValidator eav =
                                  new EventArgsValidator(ValidatorState.Accepting, ValidatorState.Idling);

                                // Accepting then Idling is raised before the acknowledge that
                                // tells the validator to stack the escrowed note.
                                OnChangeStatusEvent(this, eav);

                                System.Threading.Thread.Sleep(20);

                                //даём команду на принятие
                                Write(CommandSendACK);

                                System.Threading.Thread.Sleep(20);

                                // The stack result is read with a 1 second timeout, and the
                                // previous timeout is restored afterwards.
                                int oldTimeout = CPort.ReadTimeout;

                                try
                                {
                                    // The stack reply gets a 1 second timeout; a failure to set it
                                    // is swallowed and the old timeout stays.
                                    CPort.ReadTimeout = 1000;
                                }
                                catch (Exception)
                                { }//может возникнуть перед этим во время циклической работы  

        	                    // Retries until a read succeeds, raising Stacking every attempt;
        	                    // it ends early when a stop is requested.
        	                    while(!ThreadMustBeStopped)
                                {
                                    try
                                    {
                                        //сообщаем о том, что происходит процесс принятия
                                        eav =
                                          new EventArgsValidator(ValidatorState.Stacking, ValidatorState.Accepting);

                                        OnChangeStatusEvent(this, eav);
                                        // If a stop ends the retry loop before any read succeeds,
                                        // buffer still holds the escrow reply; when that reply has
                                        // no 0x10 in byte 0 or 1, the check below returns the
                                        // note.
                                        Read(buffer, 10);
                                        break;
                                    }
                                    catch(Exception)
                                    {}//не прочиталось - значит, пробуем снова
                                }

                                try
                                {
                                    // Restored even when the retry loop ended through a stop
                                    // request.
                                    CPort.ReadTimeout = oldTimeout;
                                }
                                catch (Exception)
                                { }
  
                                //проверка состояния того, что приняли
                                if ((buffer[0] == 0x10) || (buffer[1] == 0x10))
                                {
                                    //0x10 - купюра уложена в стакер
                                   eav =
                                           new EventArgsValidator(ValidatorState.Stacking, ValidatorState.Accepting);

                                    // Stacking then Accepting is raised once more after the
                                    // stacked code confirms the note is in the stacker.
                                    OnChangeStatusEvent(this, eav);
                                }
                                else
                                {
                                    //банкноту нужно вернуть
                                    this.Return();
                                    // A missing stacked code sends the note back and cancels the
                                    // credit.
                                    summ = 0;
                                }
                                _Is_Busy = false;
                            }

                            // Also reached after a refusal, which sends Return a second time.
                            if (summ == 0)
                            {
                                //возврат того, что не принято
                                if ((buffer[0] == 0x81) || (buffer[1] == 0x81))
                                {
                                    // Sent when the escrow code is still in buffer, so a note that
                                    // was refused or had no table value is returned.
                                    Write(CommandReturn);
                                    System.Threading.Thread.Sleep(20);
                                    _Is_Busy = false;  
                                }
                            }
                    }
             
                    //даём команду на занесение суммы в терминал
                    if (summ != 0)
                    {
                        // Credit happens only after the note is stacked; the second argument is
                        // always false here.
                        CallBackAddFunc(summ, false);
                        _Is_Busy = false;   
                    }

                    _Is_Busy = false;
			        // With the two 20 ms pauses around the poll, an idle pass takes at least 70
			        // ms, plus read time.
			        System.Threading.Thread.Sleep(30);
                    // Clears the two status bytes so the same code is not handled again on the
                    // next poll.
                    buffer[0] = 0;
                    buffer[1] = 0;
                    
                }

                // Cleared so a later WorkCycle call runs again without the caller resetting
                // MustStop.
                ThreadMustBeStopped = false;
                _Is_Busy = false;
                // Leaves the validator disabled once polling stops.
                this.DesActivate();
            }
            catch 
            {
                // An exception ends the loop here without disabling the device or clearing the
                // stop flag.
                _Is_Busy = false;
            }
        }

        /// <summary>
        /// A single reset command with a 50 ms pause; errors are swallowed.
        /// </summary>
        public void Reset() 
        {
            try
            {
                Write(CommandReset);

                System.Threading.Thread.Sleep(50);
            }
            catch { }
        }

        /// <summary>
        /// Used by WorkCycle for refused or unstacked notes; errors are swallowed.
        /// </summary>
        public void Return() 
        {
            try
            {
                Write(CommandReturn);
                System.Threading.Thread.Sleep(20);
            }
            catch
            { }
        }

        /// <summary>
        /// Always WalletType.ICT, set by the _WT initializer.
        /// </summary>
        public WalletType WT { get { return _WT; } }

        public AddToSumm CallBackAddFunc 
        {
            get 
            {
                return _CB;
            }
            set 
            { 
                _CB = value;
            }
        }

        public SummForTest CallBackTestFunc
        {
            get
            {
                return _CBT;
            }
            set
            {
                _CBT = value;
            }
        }

        /// <summary>
        /// Read by callers on other threads while WorkCycle runs; see _Is_Busy for when it is true.
        /// </summary>
        public bool IsBusy
        {
            get 
            {
                return _Is_Busy;
            }
        }
        #endregion
        #endregion    
    }
}
