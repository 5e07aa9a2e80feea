/*
 * Turns a list of daily currency rates into one display line that always keeps the fixed order
 * USD, EUR, GBP, JPY, CNY.
 */
using ClientServer.RenneBex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Media.Animation;

namespace Pages.Banner.SpeedTrader.Helpers
{
    public class ViewModelUIHelper
    {
        public string GetCurrencyRatesString(IList<DailyCurrencyRate> list)
        {
            var result = string.Empty;
            var usd = string.Empty;
            var eur = string.Empty;
            var gbp = string.Empty;
            var jpy = string.Empty;
            var CNY = string.Empty;

            if (list != null)
            {
                foreach (var currency in list)
                {
                    // IDs other than 1 to 5 are skipped, and if an ID appears twice, the later
                    // entry replaces the earlier one.
                    switch (currency.CurrencyID)
                    {
			case 1:
				usd = "USD " + currency.CurrencyRate;
				break;
			case 2:
				eur = "EUR " + currency.CurrencyRate;
				break;
			case 3:
				gbp = "GBP " + currency.CurrencyRate;
				break;
			case 4:
				jpy = "JPY " + currency.CurrencyRate;
				break;
			case 5:
				CNY = "CNY "+ currency.CurrencyRate;
				break;
                    }
                    

                }

                // A missing currency leaves an empty slot but keeps its separator, so a list with
                // only USD 90 gives "USD 90" followed by four spaces. A null list returns an empty
                // string.
                result = usd + " " + eur + " " + gbp + " " + jpy + " " + CNY;
            }
            return result;
        }
    }
}
