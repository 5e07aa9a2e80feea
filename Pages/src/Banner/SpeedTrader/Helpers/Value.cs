using System;

namespace Pages.Banner.SpeedTrader.Helpers
{
    /// <summary>Точка графика курса: время и значение</summary>
    public class Value
    {
        public DateTime XValue { get; set; }

        public double YValue { get; set; }
    }
}
