/*
 * Extends Payment with a sign, a person, a type, a comment and an Operation flag. It exposes the
 * inherited payment values under alternate property names that read and write the base members
 * directly. There is one full constructor with thirteen arguments and a parameterless one. Unlike
 * SafePayment there is no shorter overload, so callers pass type and comment themselves or set
 * them afterwards.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class SafeRepayment : Payment
    {
        private string sign;
        protected string _Person;
        protected string _type;
        protected string _comment;
        /// <summary>
        /// Stays false when the parameterless constructor is used or the value is never set.
        /// </summary>
        protected bool _operation;

        /// <summary>
        /// Leaves Sign, Person, PType and Comment null and Operation false.
        /// </summary>
        public SafeRepayment()
        {
        }

        /// <summary>
        /// Base values go straight to the inherited members. Sign, Person, PType, Comment and
        /// Operation are assigned through virtual setters, so overrides of them run during this
        /// constructor, before a derived class's own constructor body.
        /// </summary>
        public SafeRepayment(long tn, string s_id, string ac_num, decimal am_from, decimal am_to, long r_num, DateTime r_date, long terminal_id, string _sign, string person, string type, string comment, bool operation)
        {
            base.Transaction_number = tn;
            base.Service_id = s_id;
            base.Account_number = ac_num;
            base.Amount_from = am_from;
            base.Amount_to = am_to;
            base.Receipt_number = r_num;
            base.Receipt_datetime = r_date;
            base.Terminal_Id = terminal_id;
            this.Sign = _sign;
            this.Person = person;
            this.PType = type;
            this.Comment = comment;
            this.Operation = operation;
        }

        public virtual string Sign
        {
            get
            {
                return this.sign;
            }
            set
            {
                this.sign = value;
            }
        }

        /// <summary>
        /// Each forwarding property shares storage with its base member, so writing
        /// TransactionNumber and then reading Transaction_number gives the same value.
        /// </summary>
        public virtual long TransactionNumber
        {
            get
            {
                return base.Transaction_number;
            }
            set
            {
                base.Transaction_number = value;
            }
        }

        public virtual string ServiceID
        {
            get
            {
                return base.Service_id;
            }
            set
            {
                base.Service_id = value;
            }
        }

        public virtual string AccountNumber
        {
            get
            {
                return base.Account_number;
            }
            set
            {
                base.Account_number = value;
            }
        }

        public virtual decimal AmountFrom
        {
            get
            {
                return base.Amount_from;
            }
            set
            {
                base.Amount_from = value;
            }
        }

        public virtual decimal AmountTo
        {
            get
            {
                return base.Amount_to;
            }
            set
            {
                base.Amount_to = value;
            }
        }

        public virtual long ReceiptNumber
        {
            get
            {
                return base.Receipt_number;
            }
            set
            {
                base.Receipt_number = value;
            }
        }

        public virtual DateTime ReceiptDateTime
        {
            get
            {
                return base.Receipt_datetime;
            }
            set
            {
                base.Receipt_datetime = value;
            }
        }

        /// <summary>
        /// Forwards to the inherited Terminal_Id, which differs from this name only in case.
        /// </summary>
        public virtual long Terminal_ID
        {
            get
            {
                return base.Terminal_Id;
            }
            set
            {
                base.Terminal_Id = value;
            }
        }

        public virtual string Person
        {
            get
            {
                return this._Person;
            }
            set
            {
                this._Person = value;
            }
        }

        public virtual string PType
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Comment may be null or empty; nothing here checks it.
        /// </summary>
        public virtual string Comment
        {
            get
            {
                return this._comment;
            }
            set
            {
                this._comment = value;
            }
        }

        /// <summary>
        /// Operation is a plain bool with no meaning enforced here, stored exactly as given.
        /// </summary>
        public virtual bool Operation
        {
            get
            {
                return this._operation;
            }
            set
            {
                this._operation = value;
            }
        }
    }
}
