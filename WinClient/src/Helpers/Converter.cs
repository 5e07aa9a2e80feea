using System;

namespace WinClient.Helpers
{
    /// <summary>
    /// Удобки для преобразования типов
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Разбор числа с точкой или запятой в качестве разделителя
        /// </summary>
        public static decimal Convert(string value)
        {
            // Tries '.' as the separator first, then ',', so either form parses whichever the
            // current culture expects.
            try
            {
                return decimal.Parse(value.Replace(",", "."));
            }
            catch
            {
                // If both attempts fail, this second exception reaches the caller.
                return decimal.Parse(value.Replace(".", ","));
            }
        }
    }
}
