/*
 * Produces pseudo-random currency rates inside a band from min to max. It either takes a random
 * step from a previous rate or draws a fresh value near the bottom of the band. All methods share
 * one Random, seeded from the current millisecond plus the truncated sum of min and max.
 */
using System;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    public class SimpleCurrencyGenerator
    {
        private decimal MinValue { get; set; }
        private decimal MaxValue { get; set; }

        private Random Random { get; set; }

        public SimpleCurrencyGenerator(decimal min, decimal max)
        {
            MinValue = min;
            MaxValue = max;
            Random = new Random(DateTime.Now.Millisecond + (int)(min + max));
        }

        //В зависимости от предудущего значения генерирует новый курс
        public decimal GetCurrencyRate(decimal oldValue)
        {
            // Zero passes through unchanged, so a caller that starts at 0 always gets 0 back.
            if (oldValue == 0)
                return 0;

            // An out-of-band previous rate is reset to the midpoint; for example, min 70, max 80
            // and old 90 give 75.
            if (oldValue < MinValue || oldValue > MaxValue)
            {
                oldValue = (MaxValue + MinValue) / 2;
            }

            decimal minValue = oldValue;
            decimal newValue = minValue;

            decimal multiplier = GetMultiplier();
            // The multiplier cancels out below, so a step changes the rate by 0.03 to 0.17 times
            // oldValue/midpoint. At min 70, max 80 and old 75, the rate moves by 0.03 to 0.17 up
            // or down.
            decimal constMinPersent = (decimal)0.03 / ((MaxValue + MinValue) / 2 * multiplier); //Отклонения курса
            decimal constMaxPersent = (decimal)0.17 / ((MaxValue + MinValue) / 2 * multiplier); //Отклонения курса

            // Redraws sign and size until the new rate lies within MinValue and MaxValue
            // inclusive.
            do
            {
                int randomSign = Random.Next(0, 2) == 0 ? 1 : -1;
                newValue = minValue + minValue * GetRandomNumber(constMinPersent, constMaxPersent) * multiplier * randomSign;
            }
            while (newValue < MinValue || newValue > MaxValue);

            return newValue;
        }

        //Каждый раз генерирует новый курс
        public decimal GetCurrencyRate()
        {
            // A fresh rate 10% to 20% of the way up the band; min 70 and max 80 give 71 to 72.
            decimal TestValue = MinValue + GetRandomNumber((decimal)0.1, (decimal)0.2) * (MaxValue - MinValue);
            return TestValue;
        }

        //Множитель
        public decimal GetMultiplier()
        {
            decimal minValue = (decimal)0.005;
            decimal maxValue = (decimal)0.007;

            // Returns 0.005 with probability 1/5 and 0.007 otherwise.
            if (Random.Next(0, 5) == 0)
                return minValue;
            else
                return maxValue;
        }

        //Получает рандомное значение с определенным интервалом
        private decimal GetRandomNumber(decimal minimum, decimal maximum)
        {
            // NextDouble lies in [0, 1), so the result lies in [minimum, maximum).
            return (decimal)Random.NextDouble() * (maximum - minimum) + minimum;
        }
    }
}
