using ClientServer;
using System;

namespace devices
{
    public class SIMPhoneNumberParser
    {
        public string GetSimPhoneNumber(SimProvider provider, string notDecodedSIMPhoneNumber)
        {
            string result = string.Empty;
            try
            {
                if (provider == SimProvider.TMCELL)
                {
                    result = this.GetSIMPhoneNumberTM(notDecodedSIMPhoneNumber);
                }
                if (provider == SimProvider.TMMTS)
                {
                    result = this.GetSIMPhoneNumberTM(notDecodedSIMPhoneNumber);
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Takes 11 characters starting at the country code "993"; a missing code or a too short
        /// reply gives an empty string.
        /// </summary>
        private string GetSIMPhoneNumberTM(string simPhoneNumber)
        {
            string res = string.Empty;
            try
            {
                int start = simPhoneNumber.IndexOf("993");
                string simNumber = simPhoneNumber.Substring(start, 11);
                res = simNumber.Trim();
            }
            catch
            { }
            return res;
        }
    }
}
