/*
 * Serializable record of a name, a phone and a decimal sum, plus a separate decimal CashlessSum.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class FiscalCheckPosition2
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public decimal Sum { get; set; }
        public decimal CashlessSum { get; set; }
    }
}
