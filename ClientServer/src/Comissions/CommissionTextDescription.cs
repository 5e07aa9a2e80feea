/*
 * Holds a commission description text and, when built from a range, a formatted "from … to …"
 * payment sum text, with a flag telling which constructor was used.
 */
using System;

namespace Comissions
{
    public class CommissionTextDescription
    {
        private bool _paymentSummExists;
        private string _desc;
        private string _ps;

        public CommissionTextDescription(string text)
        {
            _desc = text;
            _paymentSummExists = false;
        }

        public CommissionTextDescription(decimal from, decimal to, string text)
        {
            _paymentSummExists = true;
            _desc = text;
            _ps = String.Format("от {0} до {1}", from, to);
        }

        /// <summary>
        /// Null when the text-only constructor was used; check PaymentSummExists first.
        /// </summary>
        public string Ps
        {
            get { return _ps; }
        }

        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }

        public bool PaymentSummExists
        {
            get { return _paymentSummExists; }
        }
    }
}
