/*
 * Payment-accepted page that turns off the bill validator after loading. Like the information
 * page, it shows the support phone and registers with the time helper, and it allows refresh only
 * while the current payment sum is zero. Handle and the Menu button return to the main page; Next
 * opens a page that sends the check text by e-mail.
 */
using System;
using System.Windows.Controls;
using Pages.Banner;
using Pages.Tenge;
using UI;
using pelranix;
using ClientServer;

namespace Integrator
{
    public class Tenge_PaymentAccept : BasePaymentAcceptPageType<Ok>
    {
        public Tenge_PaymentAccept(App app)
			: base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
			if (Page is Pages.ISupportVisualizePage)
			{
				// Same guard as on the information page: the phone is read only when the key
				// exists and holds a non-empty value.
				if( Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
				{
					(Page as Pages.ISupportVisualizePage).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
				}
			}
			if (Page is Pages.ITimerVisualizePage)
			{
				Application.tengeTimeHelper.CurrentPage = Page;
            }
		    
        }

        public override bool MayBeRefresh
        {
            // Example: a sum of 0 allows refresh; any other sum, such as 500, blocks it.
            get { return Application.CurrentPaymentSum == 0; }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // Runs after the base DownloadComplete, so the validator ends up off whatever the base
            // did.
            Application.DesactivateValidator();
        }

        public override int TimeOnPage
        {
            get { return 30; }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Any exception during navigation, including one from building the next page, is
            // swallowed, and the current page stays.
            try
            {
                if (obj is VELRELINNavigationButton)
                {
                    if (obj is VELRELINNavigationButton_Menu)
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                    }
                    else if (obj is VELRELINNavigationButton_Next)
                    {
                        // Passes the page's CheckText on to the e-mail page.
                        Application.CurrentPageType = new Tenge_CheckToEmail(Application, Page.CheckText);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

}
