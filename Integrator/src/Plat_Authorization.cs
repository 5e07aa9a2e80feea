/*
 * Handles navigation on the Plat authorization screen, moving the application between pages by
 * assigning Application.CurrentPageType. Handle and the Menu button return to the main screen.
 * Back rebuilds the page recorded in Application.PreviewPageType, giving the four bank and
 * phone/document entry pages the current account number. Next checks the terminal status and the
 * provider for Application.CurrentServiceId, appends to or rewrites
 * Application.CurrentAccountNumber from the page's ExtAccountNumber for a few service IDs, and
 * opens sum entry. State is shared through the Application object rather than through fields of
 * this class.
 */
using System;
using UI;
using Pages.Plat;
using Pages;
using pelranix;
using ClientServer;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Authorization step whose behaviour lives in its handlers; Handle and the Menu button both
    /// reach the main screen through Plat_MainFactory with the same argument.
    /// </summary>
    public class Plat_Authorization : BaseAuthorizationPageType<Pages.Plat.Authorization>
    {
        public Plat_Authorization(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Only PlatNavigationButton subclasses are acted on. Menu, Back and Next are tested with
        /// separate ifs, so a button matching none of them leaves the page unchanged.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }

                if (obj is PlatNavigationButton_Back)
                {
                    // Back rebuilds the previous entry page and passes it the current account
                    // number.
                    if (Application.PreviewPageType is Plat_BankEnterNumber)
                    {
                        // Only these four entry pages receive the current account number; the
                        // pages in the else branch are built from Application alone.
                        Application.CurrentPageType = new Plat_BankEnterNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is Plat_BankEnterNumber2)
                    {
                        Application.CurrentPageType = new Plat_BankEnterNumber2(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is Plat_BankEnterNumber3)
                    {
                        Application.CurrentPageType = new Plat_BankEnterNumber3(Application, Application.CurrentAccountNumber);
                    }
                    else if (Application.PreviewPageType is Plat_PhoneAndDocumentNumber)
                    {
                        Application.CurrentPageType = new Plat_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                    }
                    else
                    {
                        // Providers with a Virtual keyboard go back through the factory whatever
                        // the previous page was.
                        if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.Virtual)
                        {
                            // The cast assumes LastItem is a ProviderItem; any other MenuItem
                            // throws InvalidCastException before the previous-page checks below
                            // are reached.
                            Application.CurrentPageType = Plat_EnterNumberFactory.getPage(Application.LastItem,Application);
                        }
                        else if (Application.PreviewPageType is Plat_AdvancedEnterNumber)
                        {
                            Application.CurrentPageType = new Plat_AdvancedEnterNumber(Application);
                        }
                        else if (Application.PreviewPageType is Plat_EnterNumber)
                        {
                            Application.CurrentPageType = new Plat_EnterNumber(Application);
                        }
                        else if (Application.PreviewPageType is Plat_MobileEnterNumber)
                        {
                            // If the previous page is none of the listed types and the keyboard is
                            // not Virtual, no branch assigns CurrentPageType and the current page
                            // stays.
                            Application.CurrentPageType = new Plat_MobileEnterNumber(Application);
                        }
                    }
                }
                if (obj is PlatNavigationButton_Next)
                {
                    // With a fatal terminal status no payment is started; the main screen is shown
                    // instead.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }
                    // The provider is looked up by CurrentServiceId rather than taken from
                    // LastItem, and the checks below compare Service_Id as exact strings such as
                    // "4539a".
                    var providerItem = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    // The provider must exist, must not be blocked and must not be disabled by the
                    // troubles manager; otherwise the unavailable message is shown.
                    if (providerItem != null && !providerItem.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(providerItem.Service_Id))
                    {
                        // Service 1 rewrites the account, e.g. account 5551234 with extra 42
                        // becomes "phonenumber=5551234;42".
                        if (providerItem.Service_Id == "1" && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            // Unlike the other services, this replaces the account string instead
                            // of appending to it.
                            Application.CurrentAccountNumber = String.Format("phonenumber={0};{1}", Application.CurrentAccountNumber, Page.ExtAccountNumber);
                        }

                        // Service_Id holds a single value, so at most one of these rewrite blocks
                        // runs per click.
                        if (providerItem.Service_Id == "843" && !String.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            // Appends the extra value, e.g. extra Ivanov adds "fio=Ivanov;" to the
                            // account.
                            Application.CurrentAccountNumber += String.Format("fio={0};", Page.ExtAccountNumber);
                        }

                        if (providerItem.Service_Id == "4539a" || providerItem.Service_Id == "4542" || providerItem.Service_Id == "4323" || providerItem.Service_Id == "6055a" )
                        {
                            if (!String.IsNullOrEmpty(Page.ExtAccountNumber))
                            {
                                // The same value fills both fields, e.g. extra 100 adds
                                // "amount=100;sum=100;".
                                Application.CurrentAccountNumber += String.Format("amount={0};sum={0};", Page.ExtAccountNumber);
                            }
                        }
                        
                        if (providerItem.Service_Id == "4406n")
                        {
                            // The extra value is appended as is, with no key or separator.
                            Application.CurrentAccountNumber += Page.ExtAccountNumber;
                        }

                            // Every available provider reaches sum entry, including providers with
                            // none of the rewrites. In the 4406n case a null ExtAccountNumber
                            // appends nothing, since concatenating null adds no text.
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                        
                        
                    }
                    else
                    {
                        Application.CurrentPageType = new Plat_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }
    }
}
