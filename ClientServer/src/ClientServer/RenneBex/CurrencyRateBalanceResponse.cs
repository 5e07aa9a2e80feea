/*
 * Response holding the rate rows, the current time, and the decimal Balance, Balls and TradersFund
 * values.
 */
using System;

namespace ClientServer.RenneBex
{
    public class CurrencyRateBalanceResponse
    {
        public CurrencyRate[] CurrencyRates { get; set; }
        public DateTime CurrentDateTime { get; set; }
        public decimal Balance { get; set; }
        public decimal Balls { get; set; }
        public decimal TradersFund { get; set; }
    }
}
