using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Integrator.States.Banner.StoLoto.StoLoto
{
    /// <summary>
    /// Reads the lottery server's answers, written like the requests of StoLotoRequestBuilder:
    /// "KEY=VALUE&amp;KEY=VALUE", one record (draw) per line. Times are Unix seconds, prices are in
    /// kopecks as PRICE_REQUESTED is sent. A missing key throws, so the callers' catch blocks turn
    /// an empty or broken answer into "no draw" / "no ticket".
    /// </summary>
    public class StoLotoResponseParser
    {
        private readonly List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();

        public StoLotoResponseParser(string response)
        {
            foreach (var line in (response ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var pair in line.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                        record[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim().Trim('"');
                }
                if (record.Count > 0)
                    records.Add(record);
            }
        }

        /// <summary>Nearest draw of a game: DRAW_ID, DRAW_TIME, MIN_PRICE</summary>
        public StoLotoDraw GetStoLotoMainGame()
        {
            return ReadDraw(First());
        }

        /// <summary>All draws of Russian Lotto, one per line</summary>
        public StoLotoDraw[] GetRusLotoDraws()
        {
            if (records.Count == 0)
                throw new FormatException("Нет тиражей в ответе");
            return records.Select(ReadDraw).ToArray();
        }

        public RusLotoTicket GetRusLotoTicket()
        {
            var r = First();
            return new RusLotoTicket { TicketNumber = Get(r, "BET"), Price = ReadPrice(r) };
        }

        public JokerTicket GetJokerTicket()
        {
            var r = First();
            return new JokerTicket { TicketNumber = Get(r, "BET"), Price = ReadPrice(r) };
        }

        public FourOfTwentyTicket GetFourOfTwentyTicket()
        {
            var r = First();
            return new FourOfTwentyTicket { TicketNumber = Get(r, "BET"), Price = ReadPrice(r) };
        }

        /// <summary>Result of buying a ticket; RESULT=0 is success</summary>
        public StoLotoResult GetResult()
        {
            var r = First();
            var result = new StoLotoResult { Success = Get(r, "RESULT") == "0" };
            string value;
            if (r.TryGetValue("TICKET_ID", out value)) result.TicketID = value;
            if (r.TryGetValue("TICKET_NUMBER", out value)) result.TicketNumber = value;
            if (r.TryGetValue("CHECK_TEXT", out value)) result.CheckText = value.Replace("\\n", Environment.NewLine);
            if (r.TryGetValue("DRAW_ID", out value)) result.DrawID = value;
            if (r.TryGetValue("DRAW_TIME", out value)) result.DrawTime = ReadTime(value);
            return result;
        }

        private Dictionary<string, string> First()
        {
            if (records.Count == 0)
                throw new FormatException("Пустой ответ сервера СтоЛото");
            return records[0];
        }

        private static StoLotoDraw ReadDraw(Dictionary<string, string> r)
        {
            return new StoLotoDraw
            {
                DrawNumber = long.Parse(Get(r, "DRAW_ID"), CultureInfo.InvariantCulture),
                DrawTime = ReadTime(Get(r, "DRAW_TIME")),
                MinPrice = ReadPrice(r, "MIN_PRICE")
            };
        }

        private static int ReadPrice(Dictionary<string, string> r, string key = "PRICE")
        {
            // 15000 kopecks give a price of 150.
            return (int)(long.Parse(Get(r, key), CultureInfo.InvariantCulture) / 100);
        }

        private static DateTime ReadTime(string unixSeconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                .AddSeconds(long.Parse(unixSeconds, CultureInfo.InvariantCulture)).ToLocalTime();
        }

        private static string Get(Dictionary<string, string> r, string key)
        {
            string value;
            if (!r.TryGetValue(key, out value))
                throw new FormatException("Нет поля " + key + " в ответе сервера СтоЛото");
            return value;
        }
    }
}
