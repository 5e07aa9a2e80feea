/*
 * Extension that drops a DateTime's sub-second part and adds 50 ms, e.g. 12:00:05.730 →
 * 12:00:05.050.
 */
using System;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    public static class DateTimeHelper
    {
        public static DateTime Truncate(this DateTime dateTime)
        {
            return dateTime.AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerSecond)).AddMilliseconds(50);
        }
    }
}
