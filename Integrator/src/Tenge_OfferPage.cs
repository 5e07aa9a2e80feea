/*
 * Offer page for the Tenge flow. Inicialize sets the support phone and registers the page with the
 * Tenge time helper, and Menu, Back and timeout all return to the Tenge main page. After the base
 * download finishes, the page starts the CCNET empty cycle. Before it navigates to the next page,
 * it kills that cycle, so the start is paired with a stop on leaving.
 */
using System.Windows.Controls;
using Integrator.States.TM.Factories;
using UI;
using Pages;
using Pages.Tenge;
using Pages.TM;

namespace Integrator
{
    public class Tenge_OfferPage : BaseOfferPageType<Offer>
    {
        public Tenge_OfferPage(App app)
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
            ISupportVisualizePage callcenterPage = Page as ISupportVisualizePage;
            if (callcenterPage != null)
            {
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && (!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"])))
                {
                    callcenterPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }

            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();

            // The cycle is started only after base.DownloadComplete has run.
            Application.StartCCNETEmtyCycle(false);
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            Application.KillCCNETCycle(false);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Other navigation buttons, including Next, are ignored here.
                if (obj is VELRELINNavigationButton_Menu
                    || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
            }
        }
    }
}
