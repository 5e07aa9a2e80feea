/*
 * Runs the authorization-choice step of the Tenge flow. Inicialize shows the support phone on
 * pages that can display it and hands timer-capable pages to tengeTimeHelper. Handle and the Menu
 * button open a new main page. Back reopens the number-entry page that matches the item's keyboard
 * type or the previous state. Next checks the terminal status and then the provider before moving
 * on to amount entry.
 */
using Pages;
using Pages.Tenge;

namespace Integrator
{
    public class Tenge_AuthorizationChoise : BaseAuthorizationPageType<AuthorizationChoise>
    {
        public Tenge_AuthorizationChoise(App app)
            : base(app)
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();
            //вставляет в страницу телефон для связи с call-центром
            if (Page is ISupportVisualizePage
                && Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                (Page as ISupportVisualizePage).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }

            if (Page is ITimerVisualizePage)
            {
                // Only pages implementing the timer interface are handed to tengeTimeHelper.
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }
        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
                else if (obj is UI.VELRELINNavigationButton_Back)
                {

                    // Items using the kbsQiwi keyboard go back through the entry factory.
                    // Otherwise the previous state's type picks which entry page to recreate, and
                    // if no type matches, the current page stays.
                    if (Application.LastItem.Keyboard == pelranix.KeyBoardType.kbsQiwi)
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
                else if (obj is UI.VELRELINNavigationButton_Next)
                {
                    // A fatal terminal status sends the user to the main page before any account
                    // or provider work is done.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    var item = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    // The page's ExtAccountNumber is added onto CurrentAccountNumber before the
                    // provider check, so it is applied even when the provider turns out to be
                    // unavailable. It is added again on each Next press.
                    Application.CurrentAccountNumber += Page.ExtAccountNumber;

                    // Amount entry opens only for a known provider that is not blocked and whose
                    // service ProviderTroublesManager has not disabled; a null provider also leads
                    // to the information page.
                    if (item != null && !item.IsBlocked && !pelranix.ProviderTroublesManager.Instance.IsDisableService(item.Service_Id))
                    {
                        Application.CurrentPageType = new Tenge_EnterSumm(Application);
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
