/*
 * Handles the navigation buttons on the Regional authorization page. Menu returns to the Regional
 * index. Back rebuilds the entry screen that PreviewPageType records, passing CurrentAccountNumber
 * back where the constructor takes it. Next checks the terminal state and the page input, appends
 * the page's values to CurrentAccountNumber, and then opens either the sum entry screen or an
 * information page. Only VELRELIN navigation buttons cause any navigation.
 */
using System;
using UI;
using ClientServer;
using pelranix;
using Integrator.States;

namespace Integrator
{
    public class Regional_AuthorizationEx : BaseAuthorizationPageType<Pages.Regional.AuthorizationEx>
    {
        public Regional_AuthorizationEx(Integrator.App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            NavigationButton _button = obj as NavigationButton;
            if (_button != null)
            {               
                // Any other NavigationButton type falls through with no page change.
                if (_button is VELRELINNavigationButton)
			    {
                    if (_button is VELRELINNavigationButton_Menu)
                    {
	                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    }
                    else if (_button is VELRELINNavigationButton_Back)
                    {
                        // The checks run in order and the first match wins. The specific bank,
                        // requisite and phone screens are tested before the keyboard-type check
                        // and the generic entry screens. If nothing matches, Back leaves the
                        // current page as it is.
                        if (Application.PreviewPageType is Regional_BankEnterNumber)
                        {
                            Application.CurrentPageType = new Regional_BankEnterNumber(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is Regional_BankEnterNumber2)
                        {
                            Application.CurrentPageType = new Regional_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is Regional_BankEnterNumber3)
                        {
                            Application.CurrentPageType = new Regional_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is Regional_FreeRequisitNumber)
                        {
                            Application.CurrentPageType = new Regional_FreeRequisitNumber(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is Regional_PhoneAndDocumentNumber)
                        {
                            Application.CurrentPageType = new Regional_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                        }
                        else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.Num20)
                        {
                            Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                        }
                        else if (Application.PreviewPageType is Regional_AdvancedEnterNumber)
                        {
                            Application.CurrentPageType = new Regional_AdvancedEnterNumber(Application);
                        }
                        else if (Application.PreviewPageType is Regional_EnterNumber)
                        {
                            Application.CurrentPageType = new Regional_EnterNumber(Application);
                        }
                    }
                    else if (_button is VELRELINNavigationButton_Next)
                    {
                        // A fatal terminal status ends at the index before anything is appended to
                        // the account number.
                        if (pelranix.TerminalStatus.IsFatal())
                        {
                            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                            return;
                        }

                        ProviderItem prov = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                        decimal _sum = Page.TotalUserSum;
                        string _xml = Page.ExtAccountNumber;

                        // Both a non-zero sum and a non-empty page value are needed. For example,
                        // a sum of 0 returns to the index even when text was entered.
                        if (_sum == 0 || string.IsNullOrEmpty(_xml))
                        {
                            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                            return;
                        }

                        // Each pair is appended after whatever CurrentAccountNumber already holds.
                        // For example, "123" with page value ABC and sum 150 becomes
                        // "123xml=ABC;sum=150;". The sum is formatted by String.Format using the
                        // current culture.
                        Application.CurrentAccountNumber += String.Format("xml={0};", _xml);
                        Application.CurrentAccountNumber += String.Format("sum={0};", _sum);


                        // The appended pairs stay in CurrentAccountNumber even when the provider
                        // is missing, blocked or disabled and the information page is shown.
                        if (prov != null && !prov.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(prov.Service_Id))
                        {
                            Application.CurrentPageType = new Regional_EnterSumm(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Regional_InformationPage(Application, "Провайдер временно не доступен");
                        }                           
                    }
			    }				
            }
        }
    }
}
