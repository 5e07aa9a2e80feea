/*
 * Parses decimals written with either a dot or a comma as the separator, trying the invariant
 * culture first and the current culture second.
 */
using System;
using System.Globalization;
namespace ClientServer
{
    public static class DecimalParser
    {
        public static decimal Parse(String value)
        {
            // -1 means "not parsed" and stays -1 only if both attempts fail, which raises
            // ArgumentException. A null value also ends here, because each Replace call throws and
            // is caught.
            decimal sum = -1;
            try
            {
                sum = Decimal.Parse(value.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
                try
                {
                    sum = Decimal.Parse(value.Replace(".", ","));
                }
                catch { }
            }
            if (sum == -1)
            {
                throw new ArgumentException("Значение не является числом");
            }
            return sum;
        }

        /// <summary>
        /// Makes the same two attempts as Parse. Returns false when both fail, with sum left at -1;
        /// a null value also gives false.
        /// </summary>
        public static bool TryParse(String value, out decimal sum)
        {
            sum = -1;
            try
            {
                sum = Decimal.Parse(value.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
                try
                {
                    sum = Decimal.Parse(value.Replace(".", ","));
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
    }
}
