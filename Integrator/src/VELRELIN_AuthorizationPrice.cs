/*
 * Limit-check screen for the VELRELIN theme. It reuses the base online check and adds navigation.
 * Menu returns to the index. Back rebuilds the entry page the user came from. Next goes to sum
 * entry only when the terminal is not fatal and the provider for CurrentServiceId exists, is not
 * blocked and is not disabled.
 */
using System.Windows;
using UI;
using pelranix;
using System.Windows.Threading;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Limit check screen for the VELRELIN theme.
    /// </summary>
    class VELRELIN_AuthorizationPrice : BaseAuthorizationPricePageType<Pages.VELRELIN.AuthorizationPrice>
    {

        public VELRELIN_AuthorizationPrice(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            #region Клик по кнопке на панели ОСМП
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // Back checks the previous page type in a fixed order. The first six entry
                    // types are rebuilt with the current account string, so the typed value is
                    // kept. Next comes a BankOnline keyboard, which uses the factory page. Then
                    // the two plain entry types are rebuilt empty. If nothing matches, no
                    // navigation happens.
                    if (this.Application.PreviewPageType as VELRELIN_BankEnterNumber != null)
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber(Application, Application.CurrentAccountNumber);
                    else if (this.Application.PreviewPageType as VELRELIN_BankEnterNumber2 != null)
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                    else if (this.Application.PreviewPageType as VELRELIN_BankEnterNumber3 != null)
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                    else if (this.Application.PreviewPageType as VELRELIN_BankEnterNumber4 != null)
                        Application.CurrentPageType = new VELRELIN_BankEnterNumber4(Application, this.Application.CurrentAccountNumber);
                    else if (this.Application.PreviewPageType as VELRELIN_FreeRequisitNumber != null)
                        Application.CurrentPageType = new VELRELIN_FreeRequisitNumber(Application, Application.CurrentAccountNumber);
                    else if (this.Application.PreviewPageType as VELRELIN_PhoneAndDocumentNumber != null)
                        Application.CurrentPageType = new VELRELIN_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                    else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.BankOnline)
                        Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                    else if (this.Application.PreviewPageType as VELRELIN_AdvancedEnterNumber != null)
                        Application.CurrentPageType = new VELRELIN_AdvancedEnterNumber(Application);
                    else if (this.Application.PreviewPageType as VELRELIN_EnterNumber != null)
                        Application.CurrentPageType = new VELRELIN_EnterNumber(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                        return;
                    }

                    // The provider is looked up again by CurrentServiceId at press time, so a
                    // block or disable applied during the check is respected.
                    ProviderItem curProvider = this.Application.UIDataLayerManager.GetProviderByServiceId(this.Application.CurrentServiceId);
                    if (curProvider != null && !curProvider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(curProvider.Service_Id))
                        Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
                    else
                        Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
                }
            }
            #endregion
        }
    }
}
