/*
 * Authorization step for the Plat theme. Back rebuilds whichever entry page came before, judged by
 * Application.PreviewPageType. Next checks terminal status, reads the sum and the external account
 * number from the page, appends them to Application.CurrentAccountNumber, and moves to
 * Plat_EnterSumm when the provider is usable. Timeout and Menu return to the Plat main page.
 */
using System;
using pelranix;
using Pages;
using Integrator.States;

namespace Integrator
{
    public class Plat_AuthorizationEx : BaseAuthorizationPageType<Pages.Plat.AuthorizationEx>
    {
        public Plat_AuthorizationEx(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PlatNavigationButton)
            {
                if (obj is UI.PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
                else if (obj is UI.PlatNavigationButton_Back)
                {
                    // The checks run in order and the first match wins. Bank and
                    // phone-and-document pages are rebuilt with the current account number, so
                    // that value is carried back. If nothing matches, the click changes no page.
                    if (Application.PreviewPageType is Plat_BankEnterNumber)
                    {
                        Application.CurrentPageType = new Plat_BankEnterNumber(Application, Application.CurrentAccountNumber);
                        return;
                    }

                    if (Application.PreviewPageType is Plat_BankEnterNumber2)
                    {
                        Application.CurrentPageType = new Plat_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                        return;
                    }

                    if (Application.PreviewPageType is Plat_BankEnterNumber3)
                    {
                        Application.CurrentPageType = new Plat_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                        return;
                    }
                    ////Направляем на страницу - Ввода паспортных и кон. данных с кнопкой свалочник...
                    if (Application.PreviewPageType is Plat_PhoneAndDocumentNumber)
                    {
                        Application.CurrentPageType = new Plat_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                        return;
                    }

                    // This keyboard test comes before the Plat_AdvancedEnterNumber,
                    // Plat_EnterNumber and Plat_MobileEnterNumber checks, so a digit-keyboard item
                    // goes to the factory-chosen page whatever the previous page was.
                    if (Application.LastItem.Keyboard == KeyBoardType.DigitKeyBoard)
                    {
                        Application.CurrentPageType = Plat_EnterNumberFactory.getPage(Application.LastItem, Application);
                        return;
                    }

                    if (Application.PreviewPageType is Plat_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new Plat_AdvancedEnterNumber(Application);
                        return;
                    }

                    if (Application.PreviewPageType is Plat_EnterNumber)
                    {
                        Application.CurrentPageType = new Plat_EnterNumber(Application);
                        return;
                    }

                    if (Application.PreviewPageType is Plat_MobileEnterNumber)
                    {
                        Application.CurrentPageType = new Plat_MobileEnterNumber(Application);
                        return;
                    }
                }
                else if (obj is UI.PlatNavigationButton_Next)
                {
                    // A fatal terminal status sends the user to the main page before any sum or
                    // account data is read.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    ProviderItem anProviderItem = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    decimal totalUserSum = this.Page.TotalUserSum;
                    string extAccountNumber = this.Page.ExtAccountNumber;
                    // A zero sum or an empty external account number also goes to the main page,
                    // and nothing is appended.
                    if (0 == totalUserSum || String.IsNullOrEmpty(extAccountNumber))
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    // Appends key=value pairs, each ended by a semicolon. For example, account
                    // 123, external number A1 and sum 150.5 give 123xml=A1;sum=150.5; the decimal
                    // uses the current culture, so the separator may be a comma. The suffix is
                    // added before the provider check, so it stays on the account number even when
                    // the provider turns out to be unavailable.
                    Application.CurrentAccountNumber += String.Format("xml={0};", extAccountNumber);
                    Application.CurrentAccountNumber += String.Format("sum={0};", totalUserSum);

                    // The provider counts as usable only when it is found for CurrentServiceId, is
                    // not blocked, and is not disabled by ProviderTroublesManager; otherwise the
                    // provider-unavailable information page is shown.
                    if (
                       null != anProviderItem &&
                       false == anProviderItem.IsBlocked &&
                       false == ProviderTroublesManager.Instance.IsDisableService(anProviderItem.Service_Id)
                    )
                    {
                        Application.CurrentPageType = new Plat_EnterSumm(Application);
                        return;
                    }

                    Application.CurrentPageType = new Plat_InformationPage(Application, "Провайдер временно не доступен");
                }
            }
        }
    }
}
