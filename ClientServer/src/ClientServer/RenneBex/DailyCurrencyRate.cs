/*
 * Holds one currency id with its rate and its minimum and maximum rate values, all as decimals.
 */
namespace ClientServer.RenneBex
{
    public class DailyCurrencyRate
    {
        public long CurrencyID { get; set; }
        public decimal CurrencyRate { get; set; }
        public decimal MinCurrencyRate { get; set; }
        public decimal MaxCurrencyRate { get; set; }
    }
}
