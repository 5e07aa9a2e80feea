/*
 * The authorisation step of the Tenge flow. Inicialize shows the support phone and registers the
 * page with the shared timer. Menu returns to the main page, and Back rebuilds a number-entry page
 * from the keyboard type or the previous page. Next stops on a fatal terminal status or an
 * unavailable provider. Otherwise it appends key=value; parameters to
 * Application.CurrentAccountNumber and opens one of three sum pages: prefilled with an authorised
 * total, without commission, or standard.
 */
using System;
using System.Linq;
using UI;
using Pages;
using System.Windows.Controls;
using Pages.Tenge;

namespace Integrator
{
    /// <summary>
    /// Authorisation page of the Tenge flow. Next adds provider-specific parameters to the account
    /// string before the amount step.
    /// </summary>
    public class Tenge_Authorization : BaseAuthorizationPageType<Pages.Tenge.Authorization>
    {
        public Tenge_Authorization(App app)
            : base(app)
        {
        }

        /// <summary>
        /// A timeout returns to the Tenge main page.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            // The base initialisation runs before the optional page features are set.
            base.Inicialize();
            ISupportVisualizePage callcenterPage = Page as ISupportVisualizePage;
            if (callcenterPage != null)
            {
                // ContainsKey is checked before the indexer, so a missing key throws no
                // KeyNotFoundException. A null or empty phone is skipped and the page keeps its
                // default.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && (!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"])))
                {
                    callcenterPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }

            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                // Only pages that implement ITimerVisualizePage are handed to the shared timer
                // helper.
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Buttons that are not VELRELINNavigationButton subclasses are ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true); 
                    return;
                }
                if (obj is VELRELINNavigationButton_Back)
                {
                    // LastItem is cast directly, so a LastItem that is not a ProviderItem throws
                    // here.
                    if (((pelranix.ProviderItem)Application.LastItem).Keyboard == pelranix.KeyBoardType.EnterMobileNumberEx) 
                    {
                        // For the EnterMobileNumberEx keyboard, the factory picks the number page
                        // from the provider.
                        Application.CurrentPageType = Tenge_EnterNumberFactory.getPage(Application.LastItem as pelranix.ProviderItem, Application);
                    }
                    else
                    {
                        // Otherwise the previous page type decides. If it is none of these three,
                        // the page does not change, but the handler still returns.
                        if (Application.PreviewPageType is Tenge_AdvancedEnterNumber)
                        {
                            Application.CurrentPageType = new Tenge_AdvancedEnterNumber(Application);
                        }
                        else if(Application.PreviewPageType is Tenge_EnterNumber)
                        {
                            Application.CurrentPageType = new Tenge_EnterNumber(Application);
                        }
                        else if (Application.PreviewPageType is Tenge_MobileEnterNumber)
                        {
                            Application.CurrentPageType = new Tenge_MobileEnterNumber(Application);
                        }
                    }
                    return;
                    
                }
                if (obj is VELRELINNavigationButton_Next)
                {
                    // A fatal terminal status returns to the menu before the provider is looked
                    // up.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }
                    // The provider is read again by CurrentServiceId. A null result, a blocked
                    // provider or a service disabled by ProviderTroublesManager all lead to the
                    // "unavailable" message at the end.
                    pelranix.ProviderItem allProvider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    if (allProvider != null && !allProvider.IsBlocked && 
                        !pelranix.ProviderTroublesManager.Instance.IsDisableService(allProvider.Service_Id))
                    {

                        // For these providers, when the authorisation returned a positive total
                        // with commission, the amount is fixed and the customer goes to the
                        // prefilled sum page.
                        if ((allProvider.Service_Id == "477" || allProvider.Service_Id == "478"
                            || allProvider.Service_Id == "479"
                            || allProvider.Service_Id == "514" || allProvider.Service_Id == "418b"
                            || allProvider.Service_Id == "417b" || allProvider.Service_Id == "520"
                            || allProvider.Service_Id == "401" || allProvider.Service_Id == "407"
                            || allProvider.Service_Id == "400" || allProvider.Service_Id == "909" || allProvider.Service_Id == "914"
                            || allProvider.Service_Id == "408" || allProvider.Service_Id == "983"
                            || allProvider.Service_Id == "985" || allProvider.Service_Id == "1001"
                            || allProvider.Service_Id == "1076"
                            || allProvider.Service_Id == "1129" || allProvider.Service_Id == "1169"
                            || allProvider.Service_Id == "1172" || allProvider.Service_Id == "1176"
                            || allProvider.Service_Id == "1183"
                            || allProvider.Service_Id == "1197" || allProvider.Service_Id == "1199"
                            || allProvider.Service_Id == "1200" || allProvider.Service_Id == "1204"
                            || allProvider.Service_Id == "1211" || allProvider.Service_Id == "1221"
                            || allProvider.Service_Id == "1224"
                            ) && Page.TotalSumWithComission > 0 )
                        {
                            
                            // Parameters are appended to CurrentAccountNumber as key=value; pairs.
                            // The whitelist check below therefore sees the account together with
                            // the sum.
                            Application.CurrentAccountNumber +=
                                String.Format("sum={0};", Page.TotalSumWithComission);
                            // A failed whitelist lookup is swallowed and counts as not
                            // whitelisted, so commission still applies.
                            bool specialRule = false;
                            try {
                                specialRule = pelranix.BlackAndWhiteLists.ExistsInWhiteList(
                                               Application.CurrentAccountNumber);
                            }
                            catch { }
                            // The gross amount is TotalSum, while the branch condition and the
                            // appended sum use TotalSumWithComission.
                            decimal SumPay = Page.TotalSum;
                            // Get_Amount_From derives the amount net of commission from the gross
                            // sum. A whitelisted account skips the commission, so the net amount
                            // equals the gross.
                            decimal sumWithoutComission = (Application.Commission).Get_Amount_From(SumPay,
                                    allProvider.Service_Id, DateTime.Now);
                            if (specialRule)
                            {
                                sumWithoutComission = SumPay;
                            }
                            // Tenge_EnterSummEx receives the gross and the net amount. Example:
                            // with TotalSum 1000 and Get_Amount_From returning 980, it gets 1000
                            // and 980; for a whitelisted account it gets 1000 and 1000.
                            Application.CurrentPageType = new Tenge_EnterSummEx(Application
                                , SumPay, sumWithoutComission);
                        }
                        else
                        {
                            // For "917" and "918", "name=...;" is appended only when
                            // ExtraTextParam is non-empty.
                            if (allProvider.Service_Id == "917" || allProvider.Service_Id == "918")
                            {
                                if (!String.IsNullOrEmpty(Page.ExtraTextParam))
                                {
                                    Application.CurrentAccountNumber +=
                                   String.Format("name={0};", Page.ExtraTextParam);
                                }
                            }
                            // Unlike "917"/"918", the check text is appended even when
                            // ExtraTextParam is empty. Example: ExtraTextParam "abc" with TotalSum
                            // 500 appends "checkText=abc;fullsum=500;sum=500;".
                            if (allProvider.Service_Id == "919")
                            {
                                // The full sum and the sum are both set to the authorised total.
                                Application.CurrentAccountNumber +=
                                    String.Format("checkText={0};fullsum={1};sum={1};", Page.ExtraTextParam, Page.TotalSum);
                            }
                            // For services "1" and "2", a non-empty service id returned by the
                            // page replaces the current service id.
                            if (allProvider.Service_Id == "1" || allProvider.Service_Id == "2")
                            {
                                if (!string.IsNullOrEmpty(Page.ServiceID))
                                {
                                    Application.CurrentServiceId = Page.ServiceID;
                                }
                            }
                            // Listed prefilled-sum providers whose TotalSumWithComission is zero
                            // or less also reach this choice, like all other providers.
                            if (pelranix.NoCommissionKZProvider.GetProviders().Contains(allProvider.Service_Id))
                            {
                                Application.CurrentPageType = new Tenge_EnterSummNoCommission(Application);
                            }
                            else
                            {
                                Application.CurrentPageType = new Tenge_EnterSumm(Application);
                            }
                        }
                    }
                    else
                    {
                        // The customer stays in the flow on a message page rather than being sent
                        // to the menu.
                        Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }

        
    }
}
