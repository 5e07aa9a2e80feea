/*
 * Serializable record of one paid operation: transaction and terminal numbers, amount, commission,
 * provider, account and an optional e-mail. The state lives in protected fields behind virtual
 * properties, so subclasses can override the properties or set the fields directly.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.KzFiscalization.DTO
{
    [Serializable]
    public class KzFiscalOperation
    {
        protected Int64 _TransactionNumber;
        protected Int64 _TerminalNumber;
        protected Decimal _Amount;
        protected Decimal _Commission;
        protected String _ProviderName;
        protected String _AccountNumber;
        protected String _EMail;

        /// <summary>
        /// Leaves every string null, including EMail, and every number at zero.
        /// </summary>
        public KzFiscalOperation()
        { }

        /// <summary>
        /// Commission comes after accountNumber in the argument list, unlike its position among the
        /// fields, so positional callers must follow this order. email defaults to an empty string,
        /// not null.
        /// </summary>
        public KzFiscalOperation(Int64 transactionNumber,
                                 Int64 terminalNumber,
                                 Decimal amount,
                                 String providerName,
                                 String accountNumber,
                                 Decimal commission,
                                 String email = "")
        {
            _TransactionNumber = transactionNumber;
            _TerminalNumber = terminalNumber;
            _Amount = amount;
            _ProviderName = providerName;
            _AccountNumber = accountNumber;
            _Commission = commission;
            _EMail = email;
        }

        /// <summary>
        /// Each property reads and writes its matching protected field without any checks.
        /// </summary>
        public virtual Int64 TransactionNumber
        {
            get { return this._TransactionNumber; }
            set { this._TransactionNumber = value; }
        }

        public virtual Decimal Amount
        {
            get { return this._Amount; }
            set { this._Amount = value; }
        }

        public virtual Int64 TerminalNumber
        {
            get { return this._TerminalNumber; }
            set { this._TerminalNumber = value; }
        }

        public virtual String ProviderName
        {
            get { return this._ProviderName; }
            set { this._ProviderName = value; }
        }

        public virtual String AccountNumber
        {
            get { return this._AccountNumber; }
            set { this._AccountNumber = value; }
        }

        public virtual Decimal Commission
        {
            get { return this._Commission; }
            set { this._Commission = value; }
        }

        public virtual String EMail
        {
            get { return this._EMail; }
            set { this._EMail = value; }
        }
    }
}
