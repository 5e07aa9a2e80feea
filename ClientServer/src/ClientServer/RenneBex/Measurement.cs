/*
 * One measured decimal value for an integer currency type at a given time.
 */
using System;

namespace ClientServer.RenneBex
{
    public class Measurement
    {
        public Int32 CurrencyType { get; set; }
        public Decimal Value { get; set; }
        public DateTime DateTime { get; set; }
    }
}
