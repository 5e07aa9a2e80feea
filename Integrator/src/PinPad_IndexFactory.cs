/*
 * Hands out one shared PinPad_Index. It builds a new page when none exists, when the advert
 * wrapper reports changed adverts, or when the current page is over 30 minutes old, and a rebuild
 * also clears the advert-changed flag.
 */
using System;
using ClientServer;
using Integrator;
using Integrator.States.PinPadTheme;
using UI;

namespace Integrator
{
    public static class PinPad_IndexFactory
    {
        static DateTime _lastCreateDate = DateTime.Now;

        private static PinPad_Index Page
        {
            get;
            set;
        }

        public static PinPad_Index GetInstance(App app)
        {
            // Example: a page built 31 minutes ago is replaced even if the adverts did not change.
            if (Page == null || pelranix.AdvertWrapper.AdvertIsChanged || DateTime.Now.Subtract(_lastCreateDate) > TimeSpan.FromMinutes(30.0))
            {
                Page = new PinPad_Index(app);
                _lastCreateDate = DateTime.Now;
                if (pelranix.AdvertWrapper.AdvertIsChanged)
                {
                    pelranix.AdvertWrapper.AdvertIsChanged = false;
                }
            }

            return Page;
        }
    }
}
