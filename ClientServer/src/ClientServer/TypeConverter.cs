/*
 * Converts text to a decimal with either a dot or a comma as the separator, throwing
 * TypeConverterException for empty or unparsable input.
 */
using System;

namespace ClientServer
{    
    public class TypeConverterException : Exception
    {
        public TypeConverterException(String message) : base(message) { }
    }

    public static class TypeConverter
    {
        public static decimal Convert(String value)
        {
            if (String.IsNullOrEmpty(value)) throw new TypeConverterException("Пустое значение параметра");
            // First replaces commas with dots and parses under the invariant culture, so "12,5"
            // gives 12.5. If that fails, it replaces dots with commas and parses under the current
            // culture.
            try
            {                
                return System.Convert.ToDecimal(value.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch 
            {
                try
                {
                    return System.Convert.ToDecimal(value.Replace(".", ","));
                }
                catch
                {
                    throw new TypeConverterException("Передано неверное значение: " + value);
                }
            }
        }        
    }
}
