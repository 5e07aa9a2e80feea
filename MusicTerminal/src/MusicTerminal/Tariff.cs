/*
 * A price paired with a duration held as hours and minutes.
 */
namespace MusicTerminal
{
    public class Tariff
    {
        public int TotalMinutes
        {
            get { return Hours * 60 + Minutes; }

            set
            {
                // For example, 135 gives 2 hours and 15 minutes.
                Hours = value / 60;
                Minutes = value % 60;
            }
        }
        public int Price { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
    }
}
