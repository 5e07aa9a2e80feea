using System;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    /// <summary>
    /// Класс для представления времени из Speed Trader
    /// </summary>
    public struct SpeedTraderDateTime
    {
#region Properties
        /// <summary>
        /// Date packed as a yyyyMMdd number, e.g. 20240315.
        /// </summary>
        public long Date { get; set; }

        /// <summary>
        /// Time packed as an HHmmss number, e.g. 93005 for 09:30:05; leading zeros are lost, so the
        /// value may have fewer than six digits.
        /// </summary>
        public long Time { get; set; }
         
        public override string ToString()
        {
            return string.Format("Date={0};Time={1}", Date, Time);
        }
#endregion


        /// <summary>
        /// Возвращяет следующую секунду
        /// </summary>
        /// <param name="dt">Текущее время</param>
        /// <returns>Следующее время</returns>
        public static SpeedTraderDateTime GetNextTime(SpeedTraderDateTime dt)
        {
            // Goes through DateTime so that carries work, e.g. Date=20231231, Time=235959 gives
            // Date=20240101, Time=0.
            DateTime tempDT = DateTimeConverter.ConvertDateTime(dt);
            tempDT = tempDT.AddSeconds(1);
            return DateTimeConverter.ConvertDateTime(tempDT);
        }

        /// <summary>
        /// Возвращяет предыдущую секунду
        /// </summary>
        /// <param name="dt">Текущее время</param>
        /// <returns>Предыдущее время</returns>
        public static SpeedTraderDateTime GetPreviewTime(SpeedTraderDateTime dt)
        {
            DateTime tempDT = DateTimeConverter.ConvertDateTime(dt);
            tempDT = tempDT.AddSeconds(-1);
            return DateTimeConverter.ConvertDateTime(tempDT);
        }

    }

    /// <summary>
    /// Класс для конвертации времени из стандартного .NetFormat в SpeedTrader
    /// </summary>
    public static class DateTimeConverter
    {
        /// <summary>
        /// Конвертирует System.DateTime в SpeedTraderDateTime
        /// </summary>
        /// <param name="dt">Конвертируемое время</param>
        /// <returns></returns>
        public static SpeedTraderDateTime ConvertDateTime(DateTime dt)
        {
            // Any formatting or parse failure comes out as a generic exception, and the inner
            // cause is dropped.
            try
            {
                long date = long.Parse(String.Format("{0:D4}",dt.Year) + String.Format("{0:D2}",dt.Month) + String.Format("{0:D2}",dt.Day));
                long time = long.Parse(String.Format("{0:D2}",dt.Hour) + String.Format("{0:D2}",dt.Minute) + String.Format("{0:D2}",dt.Second));
                return new SpeedTraderDateTime { Date = date, Time = time };
            }
            catch
            {
                throw new Exception("Convertation error!");
            }

        }

        /// <summary>
        /// Конвертирует SpeedTraderDateTime в System.DateTime
        /// </summary>
        /// <param name="dt">Конвертируемое время</param>
        /// <returns></returns>
        public static DateTime ConvertDateTime(SpeedTraderDateTime dt)
        {
            try
            {
                // Pads back to 8 and 6 digits so fixed substrings work, e.g. Time=93005 becomes
                // "093005".
                string date = String.Format("{0:D8}", dt.Date);
                string time = String.Format("{0:D6}", dt.Time);

                // Digits that form no valid date, such as month 13, throw here and are rethrown as
                // the generic conversion error.
                return new DateTime(int.Parse(date.Substring(0,4)), int.Parse(date.Substring(4,2)), int.Parse(date.Substring(6,2)),int.Parse(time.Substring(0,2)), int.Parse(time.Substring(2,2)), int.Parse(time.Substring(4,2)));
            }
            catch
            {
                throw new Exception("Convertation error!");
            }
        }
    }
}
