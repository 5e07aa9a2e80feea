/*
 * Regional offer page that prints any text raised by onArendaPrintText on the main-form printer.
 * It starts the CCNET empty cycle when the download completes and kills the cycle before moving to
 * the next page. Only the Menu button navigates, back to the regional index.
 */
using System;
using System.Windows.Controls;

using pelranix;
using UI;

namespace Integrator
{
	public class Regional_OfferPage : BaseOfferPageType<Pages.Regional.Offer>
	{
		private devices.IPrinter printr;

		public Regional_OfferPage(App app) : base(app)
		{
			// The printer is captured once at construction, and while it is null, print requests
			// are ignored.
			printr = app.PrinterForMainForm;

			Page = new Pages.Regional.Offer();

			Page.onArendaPrintText += Page_onArendaPrintText;
		}

		private void Page_onArendaPrintText(string text)
		{
			if (printr != null)
			{
				try
				{
					printr.Print(text);
				}
				catch (Exception exc)
				{
					// A printer failure is logged and swallowed, so the page stays usable.
					pelranix.Logs.AddToExceptionLog(exc);
				}
			}
		}

		public override void Handle() => Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);

		#region Overrides of BaseForm

		public override void DownloadComplete()
		{
			base.DownloadComplete();
			Application.StartCCNETEmtyCycle(false);
		}

		#endregion

		#region Overrides of BasePageType

		public override void BeforeNavigateOnNextPage()
		{
			base.BeforeNavigateOnNextPage();
			Application.KillCCNETCycle(false);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{			
			if (obj is VELRELINNavigationButton)
			{
				if (obj is VELRELINNavigationButton_Menu)
					Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
			}

		}

		#endregion
	}
}
