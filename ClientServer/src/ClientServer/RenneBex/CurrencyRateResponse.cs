/*
 * Response holding an array of currency rate rows and the current time.
 */
using System;

namespace ClientServer.RenneBex
{
    public class CurrencyRateResponse
    {
        public CurrencyRate[] CurrencyRates { get; set; }
        public DateTime CurrentDateTime { get; set; }
    }
}
