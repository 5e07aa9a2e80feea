/*
 * Serializable payment whose values are set once by the public constructor and exposed only
 * through read-only virtual properties. The protected parameterless constructor and protected
 * fields let subclasses build and fill a payment themselves. Security.GetSignForPayment reads the
 * account, service, transaction number and both amounts from it to build a signature.
 */
using System;
namespace ClientServer
{
    [Serializable]
    public class Payment
    {
        /// <summary>
        /// The arguments map in order to transaction number, service id, account, the two amounts,
        /// receipt number and time, and terminal id. None of them are checked.
        /// </summary>
        public Payment(long tn, string s_id, string ac_num, decimal am_from,
                               decimal am_to, long r_num, DateTime r_date, long terminal_id)
        {
            Transaction_number = tn;
            Service_id = s_id;
            Account_number = ac_num;
            Amount_from = am_from;
            Amount_to = am_to;
            Receipt_number = r_num;
            Receipt_datetime = r_date;
            Terminal_Id = terminal_id;
        }

        /// <summary>
        /// Leaves every field at its default: numbers at zero, strings null and the date at
        /// DateTime.MinValue.
        /// </summary>
        protected Payment()
        {
        }
        protected long Transaction_number;
        public virtual long TransactionNumber
        {
            get { return Transaction_number; }
        }
        protected string Service_id;
        public virtual string ServiceID
        {
            get { return Service_id; }
        }
        protected string Account_number;
        public virtual string AccountNumber
        {
            get { return Account_number; }
        }
        /// <summary>
        /// AmountFrom and AmountTo both go into the payment signature, formatted as text with
        /// commas.
        /// </summary>
        protected decimal Amount_from;
        public virtual decimal AmountFrom
        {
            get { return Amount_from; }
        }
        protected decimal Amount_to;
        public virtual decimal AmountTo
        {
            get { return Amount_to; }
        }
        protected long Receipt_number;
        public virtual long ReceiptNumber
        {
            get { return Receipt_number; }
        }
        protected DateTime Receipt_datetime;
        public virtual DateTime ReceiptDateTime
        {
            get { return Receipt_datetime; }
        }
        protected long Terminal_Id;
        public virtual long Terminal_ID
        {
            get { return Terminal_Id; }
        }
    }
}
