/*
 * Serializable record of a name, a phone and a decimal sum, with CashlessSum held as its own
 * decimal.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class FiscalSubject2
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public decimal Sum { get; set; }
        public decimal CashlessSum { get; set; }
    }
}
