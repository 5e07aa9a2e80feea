/*
 * Index page of the TelephoneRU theme. The constructor hooks the page's menu and provider buttons.
 * The menu opens Regional_Main. A provider button looks up the provider by service id, stores it
 * in LastItem and opens Regional_MobileEnterNumber. The VELRELIN offer control button opens
 * Regional_OfferPage.
 */
using System;

using pelranix;
using UI;
using Pages.TelephoneRU;

namespace Integrator.States.TelephoneRU
{
    /// <summary>
    /// Индексная страница
    /// </summary>
    public class TelephoneRU_Index : BaseIndexPageType<Index>
    {
        public TelephoneRU_Index(App app) : base(app)
		{
            // Page is used straight after the base constructor runs, so that constructor must have
            // created it.
            Page.onMenuButtonClick += onMenuButtonClick;

            Page.onProviderButtonClick += onProviderButtonClick;
		}

        protected virtual void onMenuButtonClick()
        {
            Application.CurrentPageType = new Regional_Main(Application);
        }
		
		protected override void iiPage_onControlButtonClick(ControlButton obj)
		{
		    try
		    {
		        if (obj is UI.VELRELINControlButton)
		            if (obj is UI.VELRELINControlButton_IndexOffer)
		                Application.CurrentPageType = new Regional_OfferPage(Application);
		    }
		    catch (Exception ex)
		    {
		        // Errors while switching pages are written to both logs and then swallowed, so the
		        // index page stays.
		        Logs.AddToProgrammerLog("iiPage_onControlButtonClick");
		        Logs.AddToExceptionLog(ex);
		    }
		}

        protected virtual void onProviderButtonClick(string serviceID)
        {
            pelranix.ProviderItem prov = Application.UIDataLayerManager.GetProviderByServiceId(serviceID);
            // When no provider comes back, the click does nothing. LastItem is set before the
            // enter-number page is created.
            if (prov != null)
            {
                Application.LastItem = prov;
                Application.CurrentPageType = new Regional_MobileEnterNumber(Application);
            }
        }

        public override void Handle()
        {
            // The page refreshes only while this index is still current, by replacing it with a
            // new instance. Once the user has navigated away, Handle does nothing.
            if (Application.CurrentPageType is TelephoneRU_Index)
                Application.CurrentPageType = new TelephoneRU_Index(Application);
        }
    }
}
