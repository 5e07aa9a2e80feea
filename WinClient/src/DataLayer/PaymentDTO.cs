/*
 * Carries one payment's data: identifiers, account text, the amount paid and the amount credited,
 * receipt details, status and state. The transaction number, terminal, login, receipt number and
 * receipt time are fixed in the constructor. The remaining fields stay settable through
 * properties, and ToString gives a one-line text dump of most of them.
 */
using System;
using WinClient.Core;

namespace WinClient.DataLayer
{
    /// <summary>
    /// [Serializable] lets field-based serializers include every private field below, readonly ones
    /// too.
    /// </summary>
    [Serializable]
    public class PaymentDto
    {
        /// <summary>
        /// Readonly fields can only be assigned in the constructor, and their properties have no
        /// setters, so these five values cannot change through this class after construction.
        /// </summary>
        private readonly long _transactionNumber;
        private string _serviceID;
        private readonly long _terminalID;
        private readonly string _login;
        private string _accountNumber;
        private decimal _amountFrom;
        private decimal _amountTo;
        private readonly long _receiptNumber;
        private readonly DateTime _receiptDatetime;
        private PaymentStatus _status;
        /// <summary>
        /// _state is not a constructor parameter, so it holds the default value of PaymentState
        /// until State is set.
        /// </summary>
        private PaymentState _state;
        /// <summary>
        /// _sign, _additional and _comment also start null and are filled only through their
        /// setters.
        /// </summary>
        private string _sign;
        private string _additional;
        private string _comment;

        /// <summary>
        /// Copies every argument straight into its field with no checks, so null strings, negative
        /// amounts or an AmountFrom smaller than AmountTo are stored as given.
        /// </summary>
        public PaymentDto(long transactionNumber, string serviceID, string login,
            string accountNumber, decimal amountFrom, decimal amountTo,
            long receiptNumber, DateTime receiptDatetime, long terminalID, PaymentStatus status)
        {
            _transactionNumber = transactionNumber;
            _serviceID = serviceID;
            _login = login;
            _status = status;

            _accountNumber = accountNumber;
            _amountFrom = amountFrom;
            _amountTo = amountTo;
            _receiptNumber = receiptNumber;
            _receiptDatetime = receiptDatetime;
            _terminalID = terminalID;
        }

        /// <summary>
        /// Сквозной номер транзакции
        /// </summary>
        public virtual long TransactionNumber
        {
            get { return _transactionNumber; }
        }

        /// <summary>
        /// Идентификатор сервиса
        /// </summary>
        public virtual string ServiceID
        {
            get { return _serviceID; }
            set { _serviceID = value; }
        }

        /// <summary>
        /// Номер счета для зачисления
        /// </summary>
        public virtual string AccountNumber
        {
            get { return _accountNumber; }
            set { _accountNumber = value; }
        }

        /// <summary>
        /// Сумма платежа
        /// </summary>
        public virtual decimal AmountFrom
        {
            get { return _amountFrom; }
            set { _amountFrom = value; }
        }

        /// <summary>
        /// Сумма зачислению
        /// </summary>
        public virtual decimal AmountTo
        {
            get { return _amountTo; }
            set { _amountTo = value; }
        }

        /// <summary>
        /// Номер чека
        /// </summary>
        public virtual long ReceiptNumber
        {
            get { return _receiptNumber; }
        }

        /// <summary>
        /// Дата\Время чека
        /// </summary>
        public virtual DateTime ReceiptDateTime
        {
            get { return _receiptDatetime; }
        }

        /// <summary>
        /// Терминал Id
        /// </summary>
        public virtual long TerminalID
        {
            get { return _terminalID; }
        }

        /// <summary>
        /// Статус транзакции
        /// </summary>
        public virtual PaymentStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public virtual PaymentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Номер агента
        /// </summary>
        public virtual string Login
        {
            get { return _login; }
        }

        /// <summary>
        /// Цифровая подпись
        /// </summary>
        public virtual string Sign
        {
            get { return _sign; }
            set { _sign = value; }
        }

        /// <summary>
        /// Дополнительные параметры
        /// </summary>
        public virtual string Additional
        {
            get { return _additional; }
            set { _additional = value; }
        }

        /// <summary>
        /// Комментарий к платежу
        /// </summary>
        public string Comment
        {
            // Unlike the other properties, Comment is not virtual, so a subclass cannot override
            // it.
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// Lists eleven fields in a fixed order and leaves out Sign, Additional and Comment; the
        /// amounts and receipt time are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "TransactionNumber: {0}, ServiceID: {1}, TerminalID: {2}, Login: {3}, AccountNumber: {4}, AmountFrom: {5}, AmountTo: {6}, ReceiptNumber: {7}, ReceiptDatetime: {8}, Status: {9}, State: {10}",
                _transactionNumber, _serviceID, _terminalID, _login, _accountNumber, _amountFrom, _amountTo, _receiptNumber, _receiptDatetime, _status,
                _state);
        }
    }
}
