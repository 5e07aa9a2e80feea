/*
 * Handles navigation from the NorteRia authorization page. Handle and the Menu button go to the
 * main page. Back rebuilds the page the user came from by testing Application.PreviewPageType
 * against known page types. Next checks terminal and provider state, folds the page's extra input
 * into Application.CurrentAccountNumber in a format chosen by service id, and moves to the sum
 * entry page. Every branch that navigates sets Application.CurrentPageType to a newly built page
 * object rather than reusing the previous one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;
using UI;

namespace Integrator
{
    public class NorteRia_Authorization : BaseAuthorizationPageType<Pages.Theme1.Authorization>
    {
        public NorteRia_Authorization(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        /// <summary>
        /// Buttons that are not NorteRia navigation buttons leave the current page in place, as do
        /// Back presses whose previous page matches none of the tests below.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                    return;
                }
                if (obj is NorteRiaNavigationButton_Back)
                {
                    // The previous-page checks run in order and the first match wins; the three
                    // bank-number pages and the phone-and-document page are rebuilt with the
                    // stored account number, so the entered value is passed back to them.
                    if (Application.PreviewPageType is NorteRia_BankEnterNumber)
                    {
                        Application.CurrentPageType = new NorteRia_BankEnterNumber(Application, Application.CurrentAccountNumber);
                        return;
                    }
                    if (Application.PreviewPageType is NorteRia_BankEnterNumber2)
                    {
                        Application.CurrentPageType = new NorteRia_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                        return;
                    }
                    if (Application.PreviewPageType is NorteRia_BankEnterNumber3)
                    {
                        Application.CurrentPageType = new NorteRia_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                        return;
                    }

                    if (Application.PreviewPageType is NorteRia_PhoneAndDocPage)
                    {
                        Application.CurrentPageType = new NorteRia_PhoneAndDocPage(Application, Application.CurrentAccountNumber);
                        return;
                    }

                    // This keyboard test comes before the two plain enter-number checks, so an
                    // item with a mixed keyboard is always rebuilt through the factory, even when
                    // the previous page was one of those types.
                    if (Application.LastItem.Keyboard == KeyBoardType.mixed)
                    {
                        Application.CurrentPageType = NorteRia_EnterNumberFactory.getPage(Application.LastItem, Application);
                        return;
                    }
                    if (Application.PreviewPageType is NorteRia_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new NorteRia_AdvancedEnterNumber(Application);
                        return;
                    }
                    if (Application.PreviewPageType is NorteRia_EnterNumber)
                    {
                        Application.CurrentPageType = new NorteRia_EnterNumber(Application);
                        return;
                    }

                }
                if (obj is NorteRiaNavigationButton_Next)
                {
                    // A fatal terminal status skips the provider checks and returns straight to
                    // the main page.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = new NorteRia_Main(Application);
                        return;
                    }

                    var provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

                    // A missing, blocked or disabled provider falls to the else branch, which
                    // shows an information page saying the provider is temporarily unavailable.
                    if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
                    {
                        // For service id "1" the account number is replaced, not appended: account
                        // "123" with extra input "456" becomes "phonenumber=123;456".
                        if (provider.Service_Id == "1")
                        {
                            if (!string.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                Application.CurrentAccountNumber =
                                    string.Format("phonenumber={0};{1}", Application.CurrentAccountNumber,
                                                  Page.ExtAccountNumber);
                            }
                        }
                        if (provider.Service_Id == "843")
                        {
                            if (!string.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                // This branch appends to the existing account string: an extra
                                // input of X adds "fio=X;" after whatever is already there.
                                Application.CurrentAccountNumber += string.Format("fio={0};", Page.ExtAccountNumber);
                            }
                        }
                        if (provider.Service_Id == "4539a" || provider.Service_Id == "4542" || provider.Service_Id == "4323" || provider.Service_Id == "6055a")
                        {
                            if (!string.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                // The same extra value is written under both keys, so an extra
                                // input of X appends "amount=X;sum=X;".
                                Application.CurrentAccountNumber += string.Format("amount={0};sum={0};", Page.ExtAccountNumber);
                            }
                        }
                        if (provider.Service_Id == "4406n")
                        {
                            // Unlike the branches above, this one appends without an emptiness
                            // check; appending a null or empty string leaves the account number
                            // unchanged.
                            Application.CurrentAccountNumber += Page.ExtAccountNumber;
                        }
                        Application.CurrentPageType = new NorteRia_EnterSumm(Application);
						return;
					}
					else
					{
						Application.CurrentPageType = new NorteRia_InformationPage(Application, "Провайдер временно не доступен");
						return;
					}
                }
            }
        }
    }
}
