/*
 * Mini promo page that is auto-refreshable and stays for 60 seconds. The back button and Handle
 * both leave it for the index page of the current theme.
 */
using pelranix;

namespace Integrator.States.Common.LorraRel
{
	public class LorraRel_PromoMini : BasePageType<Pages.CommonPages.LorraRel.PromoMini>, IAutoRefresh
	{
		public LorraRel_PromoMini(App app) : base(app)
		{
			// The constructor builds the page itself and wires the back button to Handle.
			Page = new Pages.CommonPages.LorraRel.PromoMini();
			Page.onBackButtonClick += Page_onBackButtonClick;
		}

		void Page_onBackButtonClick()
		{
			Handle();
		}

		public override void Inicialize()
		{
		}

		public int TimeOnPage
		{
			get { return 60; }
		}

		public void Handle()
		{
			// Only the VELRELIN and Regional themes are handled; under any other theme the current
			// page stays in place.
			if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
			{
				Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
			}

			if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional)
			{
				Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
			}
		}

		public bool MayBeRefresh
		{
			get { return true; }
		}
	}
}
