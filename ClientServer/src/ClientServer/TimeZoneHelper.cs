/*
 * Answers three questions about the environment from the local clock, the time zone and the
 * registry: whether now falls in a summer period, whether the local zone name contains one fixed
 * text, and whether Windows time sync is enabled. Each property recomputes its answer on every
 * read.
 */
namespace ClientServer
{
    using Microsoft.Win32;
    using System;
    using System.Globalization;

    public static class TimeZoneHelper
    {
        public static bool IsSummerTime
        {
            get
            {
                // The date string is parsed as day/month/year, independent of the system's date
                // format.
                string lastRuleOfSummer = "01/04/";
                DateTime temp = DateTime.ParseExact(lastRuleOfSummer + DateTime.Now.Year, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                // Starting from the day before the parsed date and stepping back to a Sunday gives
                // the last Sunday of March. The same steps below give the last Sunday of October.
                DateTime beginOfSummer = temp.AddDays(-1.0);
                temp = DateTime.ParseExact("01/11/" + DateTime.Now.Year, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                DateTime endOfSummer = temp.AddDays(-1.0);
                while (beginOfSummer.DayOfWeek != DayOfWeek.Sunday)
                {
                    beginOfSummer = beginOfSummer.AddDays(-1.0);
                }
                while (endOfSummer.DayOfWeek != DayOfWeek.Sunday)
                {
                    endOfSummer = endOfSummer.AddDays(-1.0);
                }
                // Both bounds fall at midnight, so the closing Sunday counts only at exactly
                // 00:00. DateTime.Now is read several times, so a read spanning midnight can see
                // different instants.
                return ((beginOfSummer <= DateTime.Now) && (DateTime.Now <= endOfSummer));
            }
        }

        public static bool IsUpdatePacket
        {
            get
            {
                string timezoneForUpdatePacket = "(GMT+04:00) Волгоград, Москва, Санкт-Петербург";
                // String.Contains is an ordinal, case-sensitive substring test, so the display
                // name must hold this exact text.
                return TimeZoneInfo.Local.DisplayName.Contains(timezoneForUpdatePacket);
            }
        }

        public static bool IsAutoSyncTime
        {
            get
            {
                RegistryKey timeKey = null;
                try
                {
                    timeKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\W32Time\Parameters");
                    // A missing key or a missing Type value throws here, and the catch turns that
                    // into false. Any value other than nosync, in any letter case, gives true,
                    // e.g. NT5DS.
                    if (timeKey.GetValue("Type").ToString().ToLower() != "nosync")
                    {
                        return true;
                    }
                }
                catch
                {
                }
                finally
                {
                    if (timeKey != null)
                    {
                        timeKey.Close();
                    }
                }
                return false;
            }
        }
    }
}
