/*
 * Extended authorization step of the Tenge flow. Inicialize shows the support phone when the agent
 * details hold a non-empty "SupportPhone". If the page implements ITimerVisualizePage, it also
 * hands the page to tengeTimeHelper. Back rebuilds the previous entry page. Next reads the sum and
 * account from the page and appends them to CurrentAccountNumber. It then checks that the provider
 * is available, computes the commission and opens Tenge_EnterSummEx.
 */
using System.Windows.Controls;
using Pages;
using Pages.Tenge;
using UI;
using pelranix;
using static pelranix.BlackAndWhiteLists;


namespace Integrator
{
    public class Tenge_AuthorizationEx : BaseAuthorizationPageType<AuthorizationEx>
    {
        public Tenge_AuthorizationEx(App app)
            : base(app)
        {

        }

        public override void Inicialize()
        {
            base.Inicialize();

            // инициализируем телефон для связи с нами
            ISupportVisualizePage page = Page as ISupportVisualizePage;
            // ContainsKey is checked before the indexer reads the value.
            if (page != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                page.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }

            //Таймер убивающий провайдера
            ITimerVisualizePage timerpage = Page as ITimerVisualizePage;
            if (timerpage != null)
            {
                // The page itself is registered, not the cast reference; the cast only tests the
                // interface.
                Application.tengeTimeHelper.CurrentPage = Page;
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
                }
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // IndividualNumeric providers go back through the factory. Other keyboards are
                    // matched by the previous page's type, and if none matches, the current page
                    // stays.
                    if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.IndividualNumeric)
                    {
                        Application.CurrentPageType = Tenge_EnterNumberFactory.getPage(Application.LastItem, Application);
                    }
                    else if (Application.PreviewPageType is Tenge_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is Tenge_EnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_EnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is Tenge_MobileEnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_MobileEnterNumber(Application);
                    }
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    if (TerminalStatus.IsFatal()){
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    // The provider is found by CurrentServiceId, not taken from LastItem.
                    ProviderItem prov = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    
                    decimal summ = Page.TotalUserSum;
                    string account = Page.ExtAccountNumber;

                    // A zero sum or empty account abandons the payment before CurrentAccountNumber
                    // is changed.
                    if (summ == 0 || string.IsNullOrEmpty(account))
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    // Example: account "12345" and sum 150 append "xml=12345;sum=150;" to whatever
                    // CurrentAccountNumber already holds.
                    Application.CurrentAccountNumber += string.Format("xml={0};", account);
                    Application.CurrentAccountNumber += string.Format("sum={0};", summ);

                    // Continues only if the provider exists, is not blocked, and is not disabled
                    // by ProviderTroublesManager.
                    if (prov != null && !prov.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(prov.Service_Id))
                    {
                        bool inWhitelist = false;
                        try
                        {
                            // A failing white-list lookup is swallowed and counts as not listed.
                            inWhitelist = ExistsInWhiteList(Application.CurrentAccountNumber);
                        }
                        catch
                        {
                        }

                        // The commission comes from the sum, service id and current time. For a
                        // white-listed account it is then set to the whole sum.
                        decimal comission = Application.Commission.Get_Amount_From(summ, prov.Service_Id, System.DateTime.Now);
                        if (inWhitelist)
                        {
                            comission = summ;
                        }

                        Application.CurrentPageType = new Tenge_EnterSummEx(Application, summ, comission);
                    }
                    else
                    {
                        Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }
    }
}
