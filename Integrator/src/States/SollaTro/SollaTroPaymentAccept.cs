/*
 * Payment-acceptance page of the SollaTro flow with an auto-refresh time of 30. Menu returns to
 * the SollaTro index through Handle. Next opens SollaTroCheckToEmail with the page's receipt text.
 * Exceptions in the click handler are swallowed.
 */
using UI;
using pelranix;

namespace Integrator.States.SollaTro
{
    public class SollaTroPaymentAccept : BasePaymentAcceptPageType<Pages.SollaTro.PaymentAcceptPage>
    {
        public SollaTroPaymentAccept(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Factories.SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        /// <summary>
        /// Returns true only while CurrentPaymentSum is 0; once a non-zero sum is held, the page
        /// reports that it may not be refreshed.
        /// </summary>
        public override bool MayBeRefresh
        {
            get
            {
                return Application.CurrentPaymentSum == 0;
            }
        }

        /// <summary>
        /// The validator is deactivated only after the base download handling has run.
        /// </summary>
        public override void DownloadComplete()
        {
            base.DownloadComplete();
            Application.DesactivateValidator();
        }
        
        public override int TimeOnPage
        {
            get { return 30; }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                if (obj != null && obj is SollaTroNavigationButton)
                {
                    if (obj is SollaTroNavigationButton_Menu)
                    {
                        Handle();
                    }
                    else if (obj is SollaTroNavigationButton_Next)
                    {
                        Application.CurrentPageType = new SollaTroCheckToEmail(Application, Page.CheckText);
                    }
                }
            }
            catch
            {
            }
        }

    }
}
