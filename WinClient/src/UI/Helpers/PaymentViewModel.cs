/*
 * Holds one payment's display values for data binding. Each of the properties Status,
 * AccountNumber, Provider, AmountFrom, AmountTo, Additional, StateCode and Comment stores its
 * value in a private field, and its setter raises PropertyChanged only when the new value differs
 * from the stored one. TransactionNumber, ReceiptDateTime, ReceiptNumber and Payment are plain
 * auto-properties that raise nothing, so a listener only learns of their changes when it reads
 * them again.
 */
using System;
using System.ComponentModel;
using WinClient.DataLayer;
using WinClient.Properties;

namespace WinClient.UI.Helpers
{
    public class PaymentViewModel : INotifyPropertyChanged
    {
        public long TransactionNumber { get; set; }


        private string _status;

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // The comparison comes before the assignment, so setting the current value again
                // leaves the field as it is and raises no event; string == compares contents, not
                // references.
                if (_status != value)
                {
                    _status = value;
                    // The event is null while nothing is subscribed, and this check skips raising
                    // it in that case.
                    if (PropertyChanged != null)
                    {
                        // Listeners match the changed property by this literal name, so it must be
                        // edited along with the property's name.
                        PropertyChanged(this, new PropertyChangedEventArgs("Status"));
                    }
                }

            }
        }
        public DateTime ReceiptDateTime { get; set; }
        public long ReceiptNumber { get; set; }

        private string _accountNumber;

        public string AccountNumber
        {
            get
            {
                return _accountNumber;
            }
            set
            {
                if (_accountNumber != value)
                {
                    _accountNumber = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AccountNumber"));
                    }
                }

            }
        }

        private string _provider;

        public string Provider
        {
            get { return _provider; }
            set
            {
                if (_provider != value)
                {
                    _provider = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Provider"));
                    }
                }

            }
        }

        private decimal _amountFrom;

        public decimal AmountFrom
        {
            get { return _amountFrom; }
            set
            {
                // Decimal == compares numeric value, so after 1.0m, assigning 1.00m counts as no
                // change: no event is raised and the stored value keeps its one-digit scale.
                if (_amountFrom != value)
                {
                    _amountFrom = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AmountFrom"));
                    }
                }

            }
        }

        private decimal _amountTo;

        public decimal AmountTo
        {
            get { return _amountTo; }
            set
            {
                if (_amountTo != value)
                {
                    _amountTo = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AmountTo"));
                    }
                }

            }
        }


        private string _additional;

        public string Additional
        {
            get { return _additional; }
            set
            {
                if (_additional != value)
                {
                    _additional = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Additional"));
                    }
                }

            }
        }

        private int _stateCode;

        public int StateCode
        {
            get
            {
                return _stateCode;
            }
            set
            {
                if (_stateCode != value)
                {
                    _stateCode = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("StateCode"));
                    }
                }

            }
        }

        private string _comment;

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Comment"));
                    }
                }

            }
        }


        /// <summary>
        /// The reference is stored as given; nothing here copies fields between it and the
        /// properties above or notifies when it is replaced.
        /// </summary>
        public PaymentDto Payment { get; set; }

        /// <summary>
        /// Shared by all the notifying setters; each raise passes this instance as the sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
