using System;

namespace calteLix
{
    /// <summary>
    /// Provides data for the CalendarRangeChanging event.
    /// </summary>
    internal class DateRangeChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Both dates are stored as given; no check is made that start falls on or before end.
        /// </summary>
        public DateRangeChangingEventArgs(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// The date range's new start date.
        /// </summary>
        public DateTime Start { get; set; }


        /// <summary>
        /// The date range's new end date.
        /// </summary>
        public DateTime End { get; set; }
    }
}
