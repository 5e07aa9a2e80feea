/*
 * Regional tour authorization on top of the base online tour check. Menu and the timeout go to the
 * regional index. Back rebuilds the number-entry page with the account number the check returned.
 * Next goes to the amount page when the current provider is still available.
 */
#region

using System.Windows.Forms;
using Pages.Regional;
using UI;
using pelranix;

#endregion

namespace Integrator.States
{
    /// <summary>
    /// Авторизация тура
    /// </summary>
    public class Regional_RapidaAuthorization : BaseAuthorizationTourPageType<Pages.Regional.RapidaAuthorization>
    {
        public Regional_RapidaAuthorization(App app)
            : base(app)
        {
            
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else
                    if (obj is VELRELINNavigationButton_Back)
                    {
                        // The entry page comes from the factory for the selected item. Only the
                        // multiform entry type gets the returned number pushed back onto it; other
                        // types keep their own empty state.
                        Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                        var enterNumberPageType = Application.CurrentPageType as BaseEnterNumberPageType<Pages.Regional.MultiForm>;
                            if (enterNumberPageType != null)
                            {
                               
                                Application.CurrentAccountNumber = Page.FixedAccountNumber;
                                
                                enterNumberPageType.Page.SetNumber(Application.CurrentAccountNumber);
                            }
                    }
                    else
                        if (obj is VELRELINNavigationButton_Next)
                        {
                            // A fatal terminal status sends the customer to the index before any
                            // provider lookup.
                            if (TerminalStatus.IsFatal())
                            {
                                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                                return;
                            }

                            // The provider is looked up again by service id, so a provider blocked
                            // or disabled while the check ran leads to the information page.
                            var tmp = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                            if (tmp != null && !tmp.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(tmp.Service_Id))
                            {
                                // The number returned by the check replaces the typed one before
                                // the amount is entered.
                                Application.CurrentAccountNumber = Page.FixedAccountNumber;
                                Application.CurrentPageType = new Regional_EnterSumm(Application);
                            }

                            else
                                Application.CurrentPageType = new Regional_InformationPage(Application, "Провайдер временно не доступен");
                        }
            }
        }
    }
}
