/*
 * Accepts a four-character MMYY string whose month start, in year 20YY, lies no more than 365 days
 * before now; a bad month or non-digits throw inside the try and give false.
 */
using System;

namespace WinClient.Helpers
{
    public class DateChecker
    {
        public static bool DateIsValid(string value)
        {
            if(!string.IsNullOrEmpty(value) && value.Length == 4)
            {
                var mm = value.Substring(0, 2);
                var yy = "20" + value.Substring(2, 2);
                try
                {
                    var date = new DateTime(Int32.Parse(yy), Int32.Parse(mm), 1);
                    if(DateTime.Now.Subtract(date) > TimeSpan.FromDays(365))
                    {
                        return false;
                    }
                    return true;
                }
                catch
                {}
            }
            return false;
        }
    }
}
