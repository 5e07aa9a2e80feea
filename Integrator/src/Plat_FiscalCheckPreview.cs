/*
 * Fiscal check preview for the Plat theme. Handle and the Menu and Next buttons send the fiscal
 * payment and then return to the main page. The preview button switches to the online check view
 * without sending the payment.
 */
using System.Windows;
using System.Windows.Forms;
using UI;

namespace Integrator
{
	public class Plat_FiscalCheckPreview : BaseFiscalCheckPreviewPageType<Pages.Plat.FiscalCheckPreview>
	{
		public Plat_FiscalCheckPreview(App app) : base(app) { }

		public override void Handle()
		{
			CheckAndSendFiscalPayment();
			Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is PlatNavigationButton)
			{
				if (obj is PlatNavigationButton_FiscalCheckPreview)
					Application.CurrentPageType = new Plat_FiscalCheckOnline(Application);
				else
					if (obj is PlatNavigationButton_Menu || obj is PlatNavigationButton_Next)
					{
						// The payment is sent before the page changes, the same order Handle uses.
						CheckAndSendFiscalPayment();
						Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
					}
			}
		}
	}
}
