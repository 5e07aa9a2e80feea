/*
 * Holds state shared by the SpeedTrader banner pages as static auto-properties, which any code can
 * read or overwrite without an instance; nothing here initializes them, so the numbers start at
 * zero and the booleans at false.
 */
using ClientServer.RenneBex;
using System;
using System.Collections.Generic;

namespace Pages.Banner.SpeedTrader.Helpers
{
    public static class SpeedTraderGlobalValues
    {
        public static bool isDemo { get; set; }
        public static bool FromGame { get; set; }
        public static object PaymentSystemIndexPage { get; set; }
        public static string Phone { get; set; }
        public static string Password { get; set; }
        public static Int64 Result { get; set; }
        public static bool IsNetworkAvaliable { get; set; }
        public static decimal Balance { get; set; }
        public static decimal Balls { get; set; }
        /// <summary>
        /// Like the other list properties, this stays null until some caller assigns it.
        /// </summary>
        public static List<Measurement> meashurements { get; set; }
        public static IList<DailyCurrencyRate> dailyCurrencyRates { get; set; }
        public static IList<string> LastProfits { get; set; }
        public static IList<string> MaxProfits { get; set; }
        
    }
}
