/*
 * Holds one dated row of five decimal currency values, Currency1 to Currency5. The properties are
 * virtual and carry no logic.
 */
using System;

namespace ClientServer.RenneBex
{
    public class CurrencyRate
    {
        public virtual DateTime DateValue { get; set; }
        public virtual decimal Currency1 { get; set; }
        public virtual decimal Currency2 { get; set; }
        public virtual decimal Currency3 { get; set; }
        public virtual decimal Currency4 { get; set; }
        public virtual decimal Currency5 { get; set; }
    }
}
