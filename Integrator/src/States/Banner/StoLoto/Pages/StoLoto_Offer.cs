/*
 * Shows the StoLoto offer page and moves to StoLoto_Phone when control button One is pressed; any
 * other button is ignored. Through IAutoRefresh it reports 90 for TimeOnPage and always allows
 * refresh.
 */
using Pages;
using Pages.Banner;
using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using pelranix;
using System.Windows.Controls;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_Offer : BasePageType<StoLoto_OfferPage>, IAutoRefresh
    {
        public StoLoto_Offer(App app)
            : base(app)
        {
            Page = new StoLoto_OfferPage();
            // Button clicks reach Handle only through this subscription made in the constructor.
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(SLControlButton obj)
        {
            if (obj == SLControlButton.One)
            {
                Handle();
            }
        }

        public override void Inicialize()
        {
        }

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new StoLoto_Phone(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
