/*
 * Keeps one shared VELRELIN index page and rebuilds it when it is missing, when the advert or
 * third-button settings change, or when it is older than 30 minutes.
 */
using System;
using ClientServer;
using pelranix;

namespace Integrator.States
{
    public static class VELRELIN_IndexFactory
    {
        static VELRELIN_Index Page
        {
            get;
            set;
        }

        /// <summary>
        /// Set at class load and reset at each rebuild; the first call rebuilds anyway because Page
        /// is null.
        /// </summary>
        static DateTime _lastCreateDate = DateTime.Now;

        public static VELRELIN_Index GetInstance(App app)
        {
            // A page built 31 minutes ago fails the 30-minute test and is rebuilt; one built 29
            // minutes ago is reused if neither change flag is set.
            if (Page == null || AdvertWrapper.AdvertIsChanged || IntegratorGlobalSettings.ThirdButtonIsChanged || DateTime.Now.Subtract(_lastCreateDate) > TimeSpan.FromMinutes(30))
            {
                Page = new VELRELIN_Index(app);
                _lastCreateDate = DateTime.Now;
                // The change flags are cleared only after a rebuild, so one change causes exactly
                // one rebuild.
                if (AdvertWrapper.AdvertIsChanged)
                    AdvertWrapper.AdvertIsChanged = false;

                if (IntegratorGlobalSettings.ThirdButtonIsChanged)
                    IntegratorGlobalSettings.ThirdButtonIsChanged = false;
            }
            return Page;
        }
    }
}
