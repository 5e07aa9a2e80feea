/*
 * Returns one shared index page, kept in a static property. It is rebuilt on first use, when the
 * global ThirdButtonIsChanged flag is set, or once more than 30 minutes have passed since the last
 * rebuild; a rebuild clears that flag.
 */
using System;
using pelranix;
using ClientServer;

namespace Integrator
{
    public static class Regional_IndexFactory
    {
        private static DateTime _lastCreateDate = DateTime.Now;

        private static Regional_Index Page { get; set; }

        public static Regional_Index GetInstance(App app)
        {
            // Example: if the page was built at minute 0 and the flag is clear, a call at minute
            // 29 returns the cached page and a call at minute 31 builds a new one.
            if (Page == null
                || IntegratorGlobalSettings.ThirdButtonIsChanged
                || DateTime.Now.Subtract(_lastCreateDate) > TimeSpan.FromMinutes(30))
            {
                Page = new Regional_Index(app);
                _lastCreateDate = DateTime.Now;

                if (IntegratorGlobalSettings.ThirdButtonIsChanged)
                {
                    IntegratorGlobalSettings.ThirdButtonIsChanged = false;
                }
            }
            return Page;
        }
    }
}
