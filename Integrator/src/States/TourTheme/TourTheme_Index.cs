/*
 * Index page of the Tour theme, built on VELRELIN pages. Pay opens the VELRELIN main page from its
 * factory, and Tour opens VELRELIN_Pages for a fixed item. The index-offer control button opens
 * the offer page, and Handle rebuilds the index.
 */
using System;
using Pages.VELRELIN;
using UI;
namespace Integrator.States.TourTheme
{
    public class TourTheme_Index : BaseIndexPageType<Index>
    {
        public TourTheme_Index(App app) : base(app)
        {  
            // The base class supplies Page, so the constructor only attaches the handlers.
            Page.onPayButtonClick += Page_onPayButtonClick;
            Page.onTourButtonClick += Page_onTourButtonClick;
        }

        protected virtual void Page_onTourButtonClick()
        {
            // Item 412 is set as LastItem before VELRELIN_Pages opens, so that page lists the contents
            // of that item.
            Application.LastItem = Application.UIDataLayerManager.GetItemById(412L);
            Application.CurrentPageType = new VELRELIN_Pages(Application);
        }

        protected virtual void Page_onPayButtonClick()
        {
            Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
        }
        public override void Handle()
        {
            // The index is rebuilt only while it is still the current page; a timeout that fires
            // after the user has navigated away does nothing.
            if (Application.CurrentPageType is TourTheme_Index)
                Application.CurrentPageType = new TourTheme_Index(Application);
        }
        protected override void iiPage_onControlButtonClick(UI.ControlButton obj)
        {
            // Only the VELRELIN index-offer button is handled; other control buttons are ignored.
            if (obj is VELRELINControlButton)
            {
                if (obj is VELRELINControlButton_IndexOffer)
                {
                    Application.CurrentPageType = new VELRELIN_OfferPage(Application);
                }
            }
        }
    }
}
