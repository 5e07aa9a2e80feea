/*
 * Produces simulated rates for five currencies and keeps a rolling, time-sorted history of them.
 * Each currency has its own generator, bounded by that currency's daily minimum and maximum.
 * GetCurrencyRateFromCache makes a batch of three timestamped rates and seeds each new batch from
 * the first rate of the previous one. GetNextMeasurement turns each batch into per-currency
 * Measurement entries, adds only timestamps it has not stored yet, and trims the list to its
 * newest 120 entries. GetCashMeasurement returns that same list without generating anything.
 */
using ClientServer.RenneBex;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    public class CacheHelper
    {
        /// <summary>
        /// Holds the last response built by GetCurrencyRateFromCache; GetNextMeasurement declares a
        /// local of the same name and works on that instead.
        /// </summary>
        private CurrencyRateResponse crr;
        private CurrencyRateBalanceResponse nextCrr;
        /// <summary>
        /// First rate of the previous batch; while it is null, the generators produce values
        /// without a previous value to start from.
        /// </summary>
        private CurrencyRate oldCr = null;
        /// <summary>
        /// Null until the first GetNextMeasurement call; callers of GetNextMeasurement and
        /// GetCashMeasurement receive this same list object.
        /// </summary>
        private List<Measurement> measurements;

        private SimpleCurrencyGenerator Generator1 { get; set; }
        private SimpleCurrencyGenerator Generator2 { get; set; }
        private SimpleCurrencyGenerator Generator3 { get; set; }
        private SimpleCurrencyGenerator Generator4 { get; set; }
        private SimpleCurrencyGenerator Generator5 { get; set; }

        bool firstTime = true;

        /// <summary>
        /// конструктор для демо кэшкоров
        /// </summary>
        /// <param name="DCRates"></param>
        public CacheHelper(IList<DailyCurrencyRate> DCRates)
        {
            // Each currency id from 1 to 5 must appear in DCRates, because First throws
            // InvalidOperationException when one is missing; when an id appears more than once,
            // only its first entry is used.
            this.Generator1 = new SimpleCurrencyGenerator(DCRates.First(x => x.CurrencyID == 1).MinCurrencyRate, DCRates.First(x => x.CurrencyID == 1).MaxCurrencyRate);
            this.Generator2 = new SimpleCurrencyGenerator(DCRates.First(x => x.CurrencyID == 2).MinCurrencyRate, DCRates.First(x => x.CurrencyID == 2).MaxCurrencyRate);
            this.Generator3 = new SimpleCurrencyGenerator(DCRates.First(x => x.CurrencyID == 3).MinCurrencyRate, DCRates.First(x => x.CurrencyID == 3).MaxCurrencyRate);
            this.Generator4 = new SimpleCurrencyGenerator(DCRates.First(x => x.CurrencyID == 4).MinCurrencyRate, DCRates.First(x => x.CurrencyID == 4).MaxCurrencyRate);
            this.Generator5 = new SimpleCurrencyGenerator(DCRates.First(x => x.CurrencyID == 5).MinCurrencyRate, DCRates.First(x => x.CurrencyID == 5).MaxCurrencyRate);
        }

        /// <summary>
        /// получить курс валюты возможно показываем прогноз
        /// </summary>
        /// <returns></returns>
        public CurrencyRateResponse GetCurrencyRateFromCache(App Application, out decimal balls, out decimal tradersFund)
        {
            List<CurrencyRate> lcr = new List<CurrencyRate>();
            for (int i = 0; i < 3; i++)
            {

                CurrencyRate cr = new CurrencyRate()
                { DateValue = DateTime.Now.AddSeconds(i), Currency1 = Generator1.GetCurrencyRate(), Currency2 = Generator2.GetCurrencyRate(), Currency3 = Generator3.GetCurrencyRate(), Currency4 = Generator4.GetCurrencyRate(), Currency5 = Generator5.GetCurrencyRate() };
                // After the first call, every entry in the batch is derived from the same previous
                // first rate rather than chained from the entry before it, and each value is
                // rounded to four decimal places. The cr built just above is then replaced. Values
                // from the first call are not rounded.
                if (oldCr != null)
                {
                    cr = new CurrencyRate()
                    {
                        DateValue = DateTime.Now.AddSeconds(i),
                        Currency1 = Math.Round(Generator1.GetCurrencyRate(oldCr.Currency1), 4),
                        Currency2 = Math.Round(Generator2.GetCurrencyRate(oldCr.Currency2), 4),
                        Currency3 = Math.Round(Generator3.GetCurrencyRate(oldCr.Currency3), 4),
                        Currency4 = Math.Round(Generator4.GetCurrencyRate(oldCr.Currency4), 4),
                        Currency5 = Math.Round(Generator5.GetCurrencyRate(oldCr.Currency5), 4)
                    };
                }
                lcr.Add(cr);
            }
            // Only the first entry, dated now, seeds the next call.
            oldCr = lcr[0];
            crr = new CurrencyRateResponse() { CurrencyRates = lcr.ToArray(), CurrentDateTime = DateTime.Now };

            // Both outputs are always zero here.
            balls = 0;
            tradersFund = 0;
            return crr;
        }

        private void ClearMeasurement()
        {
            // Trims from the front, which after the sort holds the oldest entries. With 135
            // entries, the first 15 are removed, leaving 120; at five currencies per timestamp
            // that is 24 timestamps.
            if (measurements != null && measurements.Count > 120)
            {
                measurements.RemoveRange(0, measurements.Count - 120);
            }
        }

        /// <summary>
        /// По аналогии с GetCurrencyRateFromCache запоминает весь список Measurement.
        /// </summary>
        /// <returns></returns>
        public List<Measurement> GetNextMeasurement(App application, out decimal balls, out decimal tradersFund)
        {


            CurrencyRateResponse crr = GetCurrencyRateFromCache(application, out balls, out tradersFund);


            if (crr != null)
            {
                // The first call stores all three offsets, 15 entries in all, without trimming.
                if (measurements == null)
                {
                    measurements = new List<Measurement>();

                    for (int i = 0; i < crr.CurrencyRates.Length; i++)
                    {

                        measurements.Add(new Measurement() { CurrencyType = 1, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency1 });
                        measurements.Add(new Measurement() { CurrencyType = 2, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency2 });
                        measurements.Add(new Measurement() { CurrencyType = 3, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency3 });
                        measurements.Add(new Measurement() { CurrencyType = 4, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency4 });
                        measurements.Add(new Measurement() { CurrencyType = 5, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency5 });
                    }
                    measurements.Sort((m1, m2) => m1.DateTime.CompareTo(m2.DateTime));
                }
                else
                {
                    for (int i = 0; i < crr.CurrencyRates.Length; i++)
                    {
                        // An offset is skipped when any stored entry already has its truncated
                        // timestamp, so values stored by an earlier call are kept. If one call
                        // covers t, t+1 and t+2 and the next covers t+1, t+2 and t+3, only the
                        // five entries for t+3 are added.
                        int j = measurements.FindIndex(item => item.DateTime == DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)));
                        if (j == -1)
                        {
                            measurements.Add(new Measurement() { CurrencyType = 1, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency1 });
                            measurements.Add(new Measurement() { CurrencyType = 2, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency2 });
                            measurements.Add(new Measurement() { CurrencyType = 3, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency3 });
                            measurements.Add(new Measurement() { CurrencyType = 4, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency4 });
                            measurements.Add(new Measurement() { CurrencyType = 5, DateTime = DateTimeHelper.Truncate(crr.CurrentDateTime.AddSeconds(i)), Value = crr.CurrencyRates[i].Currency5 });
                        }
                    }
                    // Sorting before ClearMeasurement matters because the trim removes entries
                    // from the start of the list, which must hold the oldest timestamps.
                    measurements.Sort((m1, m2) => m1.DateTime.CompareTo(m2.DateTime));
                    ClearMeasurement();
                }
            }

            return measurements;

        }

        /// <summary>
        /// Returns the list built by GetNextMeasurement, or null if that has not been called yet.
        /// </summary>
        public List<Measurement> GetCashMeasurement()
        {
            return measurements;
        }


    }
}
