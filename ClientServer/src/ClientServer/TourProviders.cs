/*
 * Classifies service ids into provider groups by exact, case-sensitive membership in fixed string
 * arrays.
 */
using System.Linq;

namespace ClientServer
{
    public static class TourProviders
    {
        /// <summary>
        /// This array is empty, so IsContactOnlineCheck returns false for every id.
        /// </summary>
        private static string[] contactProviders = new string[0];
        /// <summary>
        /// Some ids carry letter suffixes, so they are matched as whole strings, not as numbers.
        /// </summary>
        private static string[] rapidaGibddAndOthers = new[] { "6050", "4406g", "4406h" };
        private static string[] rapidaProviders = new[] { "4345", "4361", "4068", "4071", "4400", "4076", "4451" };
        private static string[] cyberProviders = new[] { "4398" };

        public static bool IsContactOnlineCheck(string serviceId)
        {
            // Enumerable.Contains uses default string equality, so a null id matches nothing and
            // gives false.
            return contactProviders.Contains<string>(serviceId);
        }

        public static bool IsCyberOnlineCheck(string serviceId)
        {
            return cyberProviders.Contains<string>(serviceId);
        }

        public static bool IsRapidaGibddAndOthers(string serviceId)
        {
            return rapidaGibddAndOthers.Contains<string>(serviceId);
        }

        public static bool IsRapidaOnlineCheck(string serviceId)
        {
            return rapidaProviders.Contains<string>(serviceId);
        }
    }
}
