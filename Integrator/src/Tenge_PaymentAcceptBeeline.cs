/*
 * Payment-accepted page state for the Tenge theme with a button to pay another provider. That
 * button opens number entry for provider item 2000 if it is available, Next sends the receipt text
 * to Tenge_CheckToEmail, and Menu, Back and timeout return to the Tenge main page. The validator
 * is turned off once the page has loaded, and refresh is allowed only while no payment sum is
 * held.
 */
using System;
using pelranix;
using Pages;

namespace Integrator
{
    public class Tenge_PaymentAcceptBeeline : BasePaymentAcceptPageType<Pages.Tenge.OkBeeline>, IAutoRefresh
    {
        public Tenge_PaymentAcceptBeeline(App app)
            : base(app)
        {
            Page.onNextProviderButtonClick += Page_onNextProviderButtonClick;
        }

        void Page_onNextProviderButtonClick()
        {
            // If item 2000 is not a ProviderItem, the button does nothing.
            var item = Application.UIDataLayerManager.GetItemById(2000L);
            if (item is pelranix.ProviderItem)
            {
                pelranix.ProviderItem provider = item as pelranix.ProviderItem;
                // LastItem is set before the availability check, so it points to this provider
                // even when the information page is shown.
                Application.LastItem = provider;

                if (provider.IsBlocked || ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
                {
                    Application.CurrentPageType = new Tenge_InformationPage(Application, "Извините, данный провайдер временно не доступен!");
                    return;
                }

                Application.CurrentPageType = new Tenge_EnterNumber(Application);
            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            var supportPage = Page as ISupportVisualizePage;
            // The support phone is set only when the key exists with a non-empty value.
            if (supportPage != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                supportPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);

            var timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
                Application.tengeTimeHelper.CurrentPage = Page as System.Windows.Controls.Page;
        }

        public override bool MayBeRefresh
        {
            get
            {
                return Application.CurrentPaymentSum == 0;
            }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            Application.DesactivateValidator();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Exceptions from navigation are swallowed, leaving this page current.
            try
            {
                if (obj is UI.VELRELINNavigationButton)
                {
                    if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
                    {
                        Handle();
                        return;
                    }

                    if (obj is UI.VELRELINNavigationButton_Next)
                    {
                        // Passes the page's receipt text on to the email step.
                        Application.CurrentPageType = new Tenge_CheckToEmail(Application, Page.CheckText);
                        return;
                    }
                }
            }
            catch (System.Exception) { }
        }

        #region IAutoRefreshPage Members

        public override int TimeOnPage
        {
            // A fixed 30, overriding the base value.
            get { return 30; }
        }

        #endregion
    }
}
