/*
 * Shows the SollaTro about page as an offer page whose Menu and Back buttons return to the
 * SollaTro index.
 */
using Pages.Common;
using Integrator.States.SollaTro.Factories;
using UI;
using System.Windows.Controls;

namespace Integrator.States.SollaTro
{
    public class SollaTroAbout : BaseOfferPageType<AboutPage>
    {
        public SollaTroAbout(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            // Rebuilds the index through its factory with true as the second argument.
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // Starts the CCNET empty cycle once the page content has loaded;
            // BeforeNavigateOnNextPage kills it with the same false argument, so the two calls are
            // paired.
            Application.StartCCNETEmtyCycle(false);
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            Application.KillCCNETCycle(false);
        }

        /// <summary>
        /// Menu and Back both lead back to the SollaTro index; any exception thrown by the navigation
        /// is swallowed.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Menu || obj is SollaTroNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
