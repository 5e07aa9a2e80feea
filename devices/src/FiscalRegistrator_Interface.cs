/*
 * Data types passed between the device classes and their callers. These are receipt print
 * parameters and event arguments for validators, printers, coin dispensers and fiscal registrars.
 * The two fiscal event types differ in how they get their status: one from the error code, the
 * other from the device mode.
 */
using System;

namespace devices
{
    /// <summary>
    /// Immutable after construction. Section and Count default to 1 and AllPaymentSumm to 0 unless
    /// a constructor that takes them is used.
    /// </summary>
    public class PrintFiscalCheckParams
    {
        
        public decimal AllPaymentSumm { get;private set; }
        public decimal AmountFrom{ get; private set; }
        public decimal AmountTo{ get; private set; }
        public string AgentInfo{ get; private set; }
        public string CheckBody { get; private set; }
        public int Section { get; private set; }
        public int Count { get; private set; }
        /// <summary>
        /// Gives Section 1, Count 1 and AllPaymentSumm 0.
        /// </summary>
        public PrintFiscalCheckParams(decimal amount_from, decimal amount_to, string agent_info, string check_body) {
            AmountFrom = amount_from;
            AmountTo = amount_to;
            AgentInfo=agent_info;
            CheckBody = check_body;
            AllPaymentSumm = 0;
            Section = 1;
            Count = 1;        
        }
        public PrintFiscalCheckParams(decimal amount_from,decimal amount_to,string agent_info,string check_body,int section, int count){
            AmountFrom  = amount_from;
            AmountTo = amount_to;
            AgentInfo = agent_info;
            CheckBody = check_body;
            AllPaymentSumm = 0;
            Section = section;
            Count = count;
        }
        /// <summary>
        /// Unlike the other two constructors, this one takes the total before the agent text.
        /// </summary>
        public PrintFiscalCheckParams(decimal amount_from,decimal amount_to,decimal all,string agent_info,string check_body){
            AmountFrom = amount_from;
            AmountTo = amount_to;
            AgentInfo = agent_info;
            CheckBody = check_body;
            AllPaymentSumm = all;
            Section = 1;
            Count = 1;
        }
    }
    /// <summary>
    /// Holds both the new and the earlier validator state, so a handler can react to the change
    /// itself. Only code in this assembly can change the states after construction.
    /// </summary>
    public class EventArgsValidator:EventArgs
    {
        ValidatorState _CurrentStatus;
        public ValidatorState PreviousStatus
        {
            get { return _PreviousStatus; }
            internal set { _PreviousStatus = value; }
        }
        
        public ValidatorState CurrentStatus 
        {
            get { return _CurrentStatus; }
            internal set { _CurrentStatus = value; } 
        }
        ValidatorState _PreviousStatus;
        public EventArgsValidator(ValidatorState curState, ValidatorState prevState)
        {
            CurrentStatus = curState;
            PreviousStatus = prevState;
        }

    }
    /// <summary>
    /// Status has a public setter, so a handler can change the value that later handlers see.
    /// </summary>
    public class EventArgsPrinter : EventArgs
    {
        private PrinterStatus _status;
        public EventArgsPrinter(PrinterStatus status)
        {
            _status = status;
        }

        public PrinterStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }   
    }
    #region События о выдаче монет.
    /// <summary>
    /// Событие о выдаче монет.
    /// </summary>
    public class CoinSolveEventArgs : EventArgs // Событие о выдне монет.
    {
        /// <summary>
        /// Сколько монет нужно было уложить в стаканчик.
        /// </summary>
        protected int count;
        /// <summary>
        /// Конструктор событийного аргумента.
        /// </summary>
        /// <param name="c">Количество.</param>
        public CoinSolveEventArgs(int c)
        {
            count=c;
        }
        /// <summary>
        /// Количество монет.
        /// </summary>
        public int Count { get { return count; } set { count = value; } }
    }
    /// <summary>
    /// Расширенное событие о выдаче монет, имеет кроме количества еще и номинал монет.
    /// </summary>
    public class CoinSolveEventArgsEx : CoinSolveEventArgs
    {
        /// <summary>
        /// Номинал монет.
        /// </summary>
        protected int val;
        /// <summary>
        /// Конструктор события расширенной выдаче монет.
        /// </summary>
        /// <param name="c">Количество монет.</param>
        /// <param name="v">Номинал монет.</param>
        public CoinSolveEventArgsEx(int c,int v):base (c)
        {
            val=v;
        }
        /// <summary>
        /// Номинал монет.
        /// </summary>
        public int Value { get { return val; } set { val = value; } }
    }
    #endregion
    /// <summary>
    /// Derived classes fill all three fields in their constructors; the setters let a handler
    /// overwrite them.
    /// </summary>
    public abstract class EventArgsFiscal : EventArgs
    {
        protected FiscalStatus _status;
        protected int err;
        protected string msg;
        public FiscalStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public int ErrorCode
        {
            get { return err; }
            set { err = value; }
        }
        public string ErrorMessage
        {
            get { return msg; }
            set { msg = value; }
        }
    }

    /// <summary>
    /// Only codes 0, 0x88 and 0x9b map to a status; any other code gives Other.
    /// </summary>
    public class EventArgsFiscalPayKoisk : EventArgsFiscal
    {
        /// <summary>
        /// The message is stored as given. For example, code 0x10 gives Other, while 0 gives OK
        /// whatever the message says.
        /// </summary>
        public EventArgsFiscalPayKoisk(int error_code, string error_msg)
            : base()
        {
            
            err = error_code;
            msg = error_msg;
            if (err == 0) _status = FiscalStatus.OK;
            else if (err == 0x88) _status = FiscalStatus.NotClosedSession;
            else if (err == 0x9b) _status = FiscalStatus.NotClosedCheck;
            else _status = FiscalStatus.Other;
        
        }
    
    }

    /// <summary>
    /// The status comes only from fm.Hi; error_code is stored but has no effect on it. For example,
    /// Hi 2 with a nonzero code still gives OK, Hi 3 gives NotClosedSession and Hi 5 gives Other.
    /// </summary>
    public class EventArgsFiscalYarus : EventArgsFiscal
    {
        public EventArgsFiscalYarus(FiscalMode fm, int error_code, string error_msg)
            : base()
        {
            err = error_code;
            msg = error_msg;
            if (fm.Hi == 3) _status = FiscalStatus.NotClosedSession;
            else if (fm.Hi == 8) _status = FiscalStatus.NotClosedCheck;

            else if (fm.Hi == 2 || fm.Hi==4) _status = FiscalStatus.OK;
            else _status = FiscalStatus.Other;
        }
    
    }


}
