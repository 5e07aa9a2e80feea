/*
 * Validation page for the Tenge flow. Inicialize sets printer troubles, the support phone, the
 * time-helper page and the KZ payment-for-terminal text on pages that support each feature. Back
 * returns to the entry page the user came from. Next checks the fatal status and the black list,
 * then looks up the provider for the current service id. It sends the user to the no-commission or
 * regular sum page, or to an information page when the provider is missing, blocked or has
 * troubles.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using UI;
using Pages;
using Pages.Tenge;
using pelranix;
using System.Windows.Controls;

namespace Integrator
{
    public class Tenge_Validate : BaseValidatePageType<Pages.Tenge.Validate>
    {
        public Tenge_Validate(App app)
            : base(app)
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();

            IPrinterTroublesPage printerTroublesPage = Page as IPrinterTroublesPage;
            if (printerTroublesPage != null)
            {
                // Printer troubles are shown only when the page supports them and
                // ProviderTroublesManager reports them.
                if (ProviderTroublesManager.Instance.HasPrinterTroubles)
                {
                    printerTroublesPage.SetPrinterTroubles();
                }
            }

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

            IPaymentForTerminalPage payForTerminal = Page as IPaymentForTerminalPage;
            if (payForTerminal != null && Application.clientsettings.PaymentForTerminal
                && Application.GetCurrentCountry == ClientServer.Country.KZ)
            {
                payForTerminal.SetPaymentForTerminalText();
            }
        }


        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }


        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                   
                    return;
                }
                if (obj is VELRELINNavigationButton_Back)
                {
                    // The previous page decides the return target. Mobile entry, manual provider
                    // choice and Tenge_Pages2 all go back to Tenge_MobileEnterNumber, while the
                    // advanced and plain entry pages are recreated as themselves.
                    if (Application.PreviewPageType is Tenge_MobileEnterNumber
                        || Application.PreviewPageType is Tenge_HandleMobileProviderChoise
                        || Application.PreviewPageType is Tenge_Pages2)

                        Application.CurrentPageType =
                            new Tenge_MobileEnterNumber(Application)
                            ;
                    else if (Application.PreviewPageType is Tenge_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType =
                            new Tenge_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is Tenge_EnterNumber)
                    {
                        Application.CurrentPageType =
                            new Tenge_EnterNumber(Application)
                            ;
                    }
                    else
                    {
                        // After any other previous page, only an EnterMobileNumberEx keyboard
                        // picks a page through Tenge_EnterNumberFactory; any other keyboard leaves
                        // the current page unchanged.
                        if (((ProviderItem)Application.LastItem).Keyboard ==
                            KeyBoardType.EnterMobileNumberEx)
                        {
                            Application.CurrentPageType = Tenge_EnterNumberFactory.getPage(Application.LastItem as ProviderItem, Application);
                        }
                    }
                        return;
                }
                if (obj is VELRELINNavigationButton_Next)
                {
                    bool blackList = false;
                    // A failing black-list check is treated as not listed, so the payment
                    // continues.
                    try {
                    blackList = pelranix.BlackAndWhiteLists.ExistsInBlackList(
                                           Application.CurrentAccountNumber);
                    }
                    catch { }
                    // A fatal terminal status or an account number on the black list sends the
                    // user back to the main page before any provider lookup.
                    if (pelranix.TerminalStatus.IsFatal() || blackList )
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }
                    // The provider is looked up again by CurrentServiceId rather than taken from
                    // LastItem, so the blocked flag and the troubles check use the looked-up
                    // provider.
                    pelranix.ProviderItem allProvider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    if (allProvider != null && !allProvider.IsBlocked && !ProviderTroublesCheck(allProvider.Service_Id))
                    {
                        // Example: a Service_Id in NoCommissionKZProvider's list opens
                        // Tenge_EnterSummNoCommission, and any other available provider opens
                        // Tenge_EnterSumm.
                        if (NoCommissionKZProvider.GetProviders().Contains(allProvider.Service_Id))
                        {
                            Application.CurrentPageType = new Tenge_EnterSummNoCommission(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Tenge_EnterSumm(Application);
                        }
                    }
                    else
                    {
                        // This branch is reached when the provider is missing, blocked, or
                        // ProviderTroublesCheck returns true; the message says the provider is
                        // temporarily unavailable.
                        Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
                   
            }
        }




    }
}
