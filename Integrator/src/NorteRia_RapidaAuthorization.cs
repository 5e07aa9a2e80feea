/*
 * Authorization step of the NorteRia payment flow: it sends the user back to the main screen, back
 * to number entry, or on to sum entry. Moving forward first checks the terminal status and whether
 * the current service's provider is available; if not, an information page is shown.
 */
using Integrator.States;
namespace Integrator
{
    using Pages.Theme1;

    /// <summary>
    /// Авторизация
    /// </summary>
    public class NorteRia_RapidaAuthorization : BaseAuthorizationTourPageType<RapidaAuthorization>
    {

        public NorteRia_RapidaAuthorization(App app)
            : base(app)
        {

        }

        /// <summary>
        /// On timeout the user goes straight back to the main screen.
        /// </summary>
        public override void Handle()
        {
            //простой возврат в меню
            this.Application.CurrentPageType = new NorteRia_Main(this.Application);
        }


        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.NorteRiaNavigationButton)
            {
                if (obj is UI.NorteRiaNavigationButton_Menu)
                {
                    this.Application.CurrentPageType = new NorteRia_Main(this.Application);
                    return;
                }

                if (obj is UI.NorteRiaNavigationButton_Back)
                {
                    // The number page is rebuilt by the factory for the last chosen item. Only a
                    // MultiForm-based page gets the fixed account number back in its field.
                    this.Application.CurrentPageType = NorteRia_EnterNumberFactory.getPage(this.Application.LastItem, this.Application);
                    BaseEnterNumberPageType<MultiForm> page = this.Application.CurrentPageType as BaseEnterNumberPageType<MultiForm>;
                    if (page != null)
                    {
                        this.Application.CurrentAccountNumber = this.Page.FixedAccountNumber;
                        page.Page.SetNumber(this.Application.CurrentAccountNumber);
                    }
                    return;
                }

                if (obj is UI.NorteRiaNavigationButton_Next)
                {

                    // A fatal terminal status stops the payment before any provider lookup.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        this.Application.CurrentPageType = new NorteRia_Main(this.Application);
                        return;
                    }


                    pelranix.ProviderItem pi = this.Application.UIDataLayerManager
                                          .GetProviderByServiceId(this.Application.CurrentServiceId);

                    // The provider must exist, must not be blocked and must not be disabled by the
                    // troubles manager. If any check fails, the unavailable message is shown.
                    if (pi != null && !pi.IsBlocked && !pelranix.ProviderTroublesManager.Instance.IsDisableService(pi.Service_Id))
                    {
                        this.Application.CurrentAccountNumber = this.Page.FixedAccountNumber;

                        this.Application.CurrentPageType = new NorteRia_EnterSumm(this.Application);
                        return;
                    }
                    this.Application.CurrentPageType = new NorteRia_InformationPage(this.Application, "Провайдер временно не доступен");

                }
            }

        }

    }

}
