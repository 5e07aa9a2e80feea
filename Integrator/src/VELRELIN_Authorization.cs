/*
 * Handles the navigation buttons on the VELRELIN authorization page. Back uses PreviewPageType to
 * rebuild the matching entry screen. Next checks the terminal and provider state, then adds the
 * page's extra value to CurrentAccountNumber in a form that depends on the provider's service id.
 * It then picks either the sum screen that takes a precomputed amount pair or the plain sum
 * screen. The output amount comes from the commission calculator, unless the finished account
 * string is on the white list, in which case it equals the entered sum.
 */
using System;
using UI;
using ClientServer;
using pelranix;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Authorization step for VELRELIN providers. It rebuilds the previous entry screen on Back and, on
    /// Next, extends CurrentAccountNumber before it picks the sum screen.
    /// </summary>
    public class VELRELIN_Authorization : BaseAuthorizationPageType<Pages.VELRELIN.Authorization>
    {
        public VELRELIN_Authorization(Integrator.App app) : base(app)
        {
        }

        /// <summary>
        /// The default action, such as a timeout, returns to the VELRELIN index.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            NavigationButton _button = obj as NavigationButton;
            if (_button != null)
            {               
                // Navigation buttons that are not VELRELIN buttons are ignored.
                if (_button is VELRELINNavigationButton)
			    {
                    if (_button is VELRELINNavigationButton_Menu)
                    {
	                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    }
                    else if (_button is VELRELINNavigationButton_Back)
                    {
                        // The checks run in order and the first match wins. The keyboard check on
                        // LastItem comes before the advanced and plain entry screens. If nothing
                        // matches, Back leaves the current page as it is.
                        if (Application.PreviewPageType is VELRELIN_BankEnterNumber)
                        {
                            Application.CurrentPageType = new VELRELIN_BankEnterNumber(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is VELRELIN_BankEnterNumber2)
                        {
                            Application.CurrentPageType = new VELRELIN_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is VELRELIN_BankEnterNumber3)
                        {
                            Application.CurrentPageType = new VELRELIN_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is VELRELIN_BankEnterNumber4)
                        {
                            Application.CurrentPageType = new VELRELIN_BankEnterNumber4(Application, Application.CurrentAccountNumber);
                        }
                        else if (Application.PreviewPageType is VELRELIN_FreeRequisitNumber)
                        {
                            Application.CurrentPageType = new VELRELIN_FreeRequisitNumber(Application, Application.CurrentAccountNumber);
                        }
                        else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.Num20)
                        {
                            Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                        }
                        else if (Application.PreviewPageType is VELRELIN_AdvancedEnterNumber)
                        {
                            Application.CurrentPageType = new VELRELIN_AdvancedEnterNumber(Application);
                        }
                        else if (Application.PreviewPageType is VELRELIN_EnterNumber)
                        {
                            Application.CurrentPageType = new VELRELIN_EnterNumber(Application);
                        }
                    }
                    else if (_button is VELRELINNavigationButton_Next)
                    {
                        // A fatal terminal status returns to the index before CurrentAccountNumber
                        // is changed.
                        if (pelranix.TerminalStatus.IsFatal())
                        {
                            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                            return;
                        }

                        pelranix.ProviderItem prov = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                        if (prov != null && !prov.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(prov.Service_Id))
                        {
                            // For service 1 the existing number is wrapped rather than appended
                            // to. For example, 9001234567 with page value X becomes
                            // "phonenumber=9001234567;X".
                            if (prov.Service_Id == "1" && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                Application.CurrentAccountNumber = String.Format("phonenumber={0};{1}", Application.CurrentAccountNumber, Page.ExtAccountNumber);
                            }
                            if (prov.Service_Id == "843" && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                // Service 843 appends "fio=value;" after the current text.
                                Application.CurrentAccountNumber += String.Format("fio={0};", Page.ExtAccountNumber);
                            }

                            // Records whether a special branch already set the page, so the
                            // fallback at the end does not overwrite it.
                            bool pageSelected = false;

                            if ((prov.Service_Id == "4539a" || prov.Service_Id == "4542" || prov.Service_Id == "4323" || prov.Service_Id == "6055a") && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                decimal enteredSumma = 0;

                                // The page value is appended as both amount and sum before it is
                                // parsed, so the text stays appended even if parsing fails. For
                                // example, 100 adds "amount=100;sum=100;".
                                Application.CurrentAccountNumber += string.Format("amount={0};sum={0};", Page.ExtAccountNumber);
                                try
                                {
                                    // Convert.ToDecimal parses with the current culture. If the
                                    // text does not parse it throws, the empty catch swallows the
                                    // exception and pageSelected stays false, so the plain sum
                                    // screen follows.
                                    enteredSumma = Convert.ToDecimal(Page.ExtAccountNumber);
                                    decimal outSum = Application.Commission.Get_Amount_From(enteredSumma, prov.Service_Id, DateTime.Now);

                                    // The white-list lookup sees the full account string,
                                    // including the amount just appended.
                                    if (BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber))
                                    {
                                        outSum = enteredSumma;
                                    }

                                    Application.CurrentPageType = new VELRELIN_EnterSummEx(Application, enteredSumma, outSum);
                                    pageSelected = true;
                                }
                                catch { }
                            }

                            // Runs only when the earlier branch picked no page. Here the page
                            // value is appended unchanged, and the sum is read from it through
                            // StringParser. If reading or converting throws, the catch leaves
                            // pageSelected false.
                            if (!pageSelected && prov.Service_Id == "4406n" && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                Application.CurrentAccountNumber += Page.ExtAccountNumber;

                                try
                                {
                                    StringParser _parser = new StringParser(Page.ExtAccountNumber);
                                    decimal enteredSumma = Convert.ToDecimal(_parser.GetParamValue("sum"));
                                    decimal outSum = Application.Commission.Get_Amount_From(enteredSumma, prov.Service_Id, DateTime.Now);

                                    if (BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber))
                                    {
                                        outSum = enteredSumma;
                                    }

                                    Application.CurrentPageType = new VELRELIN_EnterSummEx(Application, enteredSumma, outSum);
                                    pageSelected = true;
                                }
                                catch { }
                            }

                            // Fallback for all other services and for any failed conversion above.
                            if (!pageSelected)
                                Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
                            
                        }
                        else
                            Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
                    }
			    }				
            }
        }
    }
}
