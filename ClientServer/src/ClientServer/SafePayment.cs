/*
 * Extends Payment with a sign, a person, a type and a comment, and exposes the inherited payment
 * values under alternate property names. Those alternate properties keep no state of their own:
 * each reads and writes the inherited member, so TransactionNumber and Transaction_number are one
 * value. The short constructor chains to the full one with fixed type and comment values. The
 * parameterless one leaves everything at defaults, for setters or deserialization to fill.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class SafePayment : Payment
    {
        private string sign;
        protected string _Person;
        protected string _type;
        protected string _comment;

        /// <summary>
        /// Leaves Sign, Person, PType and Comment null.
        /// </summary>
        public SafePayment()
        {
        }

        /// <summary>
        /// The base values are written straight to the inherited members. The last four go through
        /// the virtual setters, so an override of those setters runs here, before a derived
        /// constructor body.
        /// </summary>
        public SafePayment(long tn, string s_id, string ac_num, decimal am_from, decimal am_to, long r_num, DateTime r_date, long terminal_id, string _sign, string person, string type, string comment)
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
        }

        /// <summary>
        /// Chains to the full constructor with type "1" and an empty comment. For example, passing
        /// "sig" and "p" gives Sign "sig", Person "p", PType "1" and Comment "" (not null).
        /// </summary>
        public SafePayment(long tn, string s_id, string ac_num, decimal am_from, decimal am_to, long r_num, DateTime r_date, long terminal_id, string _sign, string person) : this(tn, s_id, ac_num, am_from, am_to, r_num, r_date, terminal_id, _sign, person, "1", "")
        {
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
        /// Setting this also changes base.Transaction_number, since both name the same member. The
        /// same holds for each forwarding property below.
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
        /// Forwards to the inherited Terminal_Id; the two names differ only in case.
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

        /// <summary>
        /// PType is backed by _type, and the constructors pass it as their type argument.
        /// </summary>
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
    }
}
