/*
 * Offer page for NorteRia. Its Back button and Handle both return to a new NorteRia_Main.
 */
using UI;

namespace Integrator
{
	public class NorteRia_OfferPage : BaseOfferPageType<Pages.Theme1.Offer>
    {
		public NorteRia_OfferPage(App app) : base(app)
		{
		}

		public override void Handle()
		{
		    Application.CurrentPageType = new NorteRia_Main(Application);
		}

		public override void DownloadComplete()
		{
			base.DownloadComplete();
			// The cycle starts once the page has loaded and is stopped in
			// BeforeNavigateOnNextPage, each time after the base step.
			Application.StartCCNETEmtyCycle(false);
		}

	    public override void BeforeNavigateOnNextPage()
		{
    		base.BeforeNavigateOnNextPage();
			Application.KillCCNETCycle(false);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
			if (obj is UI.NorteRiaNavigationButton)
				if (obj is UI.NorteRiaNavigationButton_Back)
				    Application.CurrentPageType = new NorteRia_Main(Application);
		}
	}
}
