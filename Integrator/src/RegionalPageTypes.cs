/*
 * Regional-theme screens for entering account data and for authorization. On a navigation click,
 * each one sets Application.CurrentPageType to the next screen. The entry screens route Next to
 * authorization or validation by the last chosen provider's NeedAuthorization flag, and some of
 * them first store the entered number. Regional_Authorization rebuilds the previous entry screen
 * on Back. On Next it extends the account number for certain services before choosing a sum page.
 * Menu returns to the Regional index from its factory.
 */
using System;
using Pages;
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Generic entry screen for any page implementing IEnterNumberPage. Menu and Back both return
    /// to the Regional index. Next stores the number, then routes by the provider's authorization
    /// need, its service id and the country.
    /// </summary>
    public class Regional_IndividualEnterNumber<T> : BaseEnterNumberPageType<T> where T : System.Windows.Controls.Page, IEnterNumberPage, new()
    {
        public Regional_IndividualEnterNumber(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu ||
                    obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // Storing the entered number is best effort: any exception from the page or
                    // the repository is swallowed, so the navigation below still happens.
                    try
                    {
                        IEnterNumberPage numberPage = Page;
                        if (numberPage != null)
                        {
                            PassportPaymentsRepository.Instance.AddToDBase(numberPage.AccountNumber);
                        }
                    }
                    catch (Exception) { }

                    // Application.LastItem is cast to ProviderItem here and below; any other type
                    // throws InvalidCastException before any navigation.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        string serviceId = ((ProviderItem)Application.LastItem).Service_Id;

                        // Three service ids, only when the current country is Russia, get their
                        // own authorization screen. The return keeps the generic
                        // Regional_Authorization below from replacing it.
                        if ((serviceId == "4406g" || serviceId == "4406h" || serviceId == "6050") &&
                            Application.GetCurrentCountry == ClientServer.Country.Russia)
                        {
                            Application.CurrentPageType = new Regional_RapidaAuthorization(Application);
                            return;
                        }
                        // Two more service ids, again only for Russia, use the extended
                        // authorization screen. Outside Russia both groups fall through to the
                        // generic screen.
                        if ((serviceId == "841" || serviceId == "728a") &&
                            Application.GetCurrentCountry == ClientServer.Country.Russia)
                        {
                            Application.CurrentPageType = new Regional_AuthorizationEx(Application);
                            return;
                        }
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else if (BanVtb24())
                    {
                        Application.CurrentPageType = new Regional_InformationPage(Application, "Прием платежа невозможен для указанной карты. Приносим извинения за неудобство");
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_Validate(Application);
                    }
                }
            }
        }

        /// <summary>
        /// The base step runs first, then the page is disposed if it implements IDisposable. The
        /// as-test lets page types that do not implement it skip disposal.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            IDisposable disposablePage = Page as IDisposable;
            if (disposablePage != null)
            {
                disposablePage.Dispose();
            }
        }
    }

    /// <summary>
    /// Authorization screen of the Regional theme. Back re-creates the entry screen that came
    /// before. Next checks terminal status and provider availability, appends service-specific
    /// fields to Application.CurrentAccountNumber and opens a sum page.
    /// </summary>
    public class Regional_Authorization : BaseAuthorizationPageType<Pages.Regional.Authorization>
    {
        public Regional_Authorization(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // Back tests Application.PreviewPageType in order, and the bank and
                    // phone-and-document screens are rebuilt with
                    // Application.CurrentAccountNumber. The CustomKeyBoard2 test sits before the
                    // advanced and plain checks, so for such providers the factory wins over those
                    // two pages. If nothing matches, the current page stays.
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
                    else if (Application.PreviewPageType is Regional_PhoneAndDocumentNumber)
                    {
                        Application.CurrentPageType = new Regional_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
                    }
                    else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.CustomKeyBoard2)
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
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // A fatal terminal status sends the user to the index without looking up the
                    // provider.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                        return;
                    }

                    ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    // The provider must exist, must not be blocked and must not be disabled by
                    // ProviderTroublesManager; otherwise an unavailable-provider message is shown.
                    if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
                    {
                        // For service "1" the account is rewritten, not appended: account "123"
                        // with extra field "X1" becomes "phonenumber=123;X1".
                        if (provider.Service_Id == "1" && !string.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            Application.CurrentAccountNumber = string.Format("phonenumber={0};{1}", Application.CurrentAccountNumber, Page.ExtAccountNumber);
                        }
                        // For service "843", "fio=<extra>;" is appended straight after the
                        // existing account text, with no separator added in front.
                        if (provider.Service_Id == "843" && !string.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            Application.CurrentAccountNumber += string.Format("fio={0};", Page.ExtAccountNumber);
                        }
                        // For these four services the extra field is the amount: extra "150"
                        // appends "amount=150;sum=150;". It is then parsed as a decimal with the
                        // current culture, and the amount including commission is computed for the
                        // present time. A white-listed account, tested on the extended string,
                        // pays the bare amount. A parse or lookup exception is swallowed and
                        // control falls through to the ordinary sum page, with the appended text
                        // kept.
                        if ((provider.Service_Id == "4539a" || provider.Service_Id == "4542" || provider.Service_Id == "4323" || provider.Service_Id == "6055a") &&
                            !string.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            Application.CurrentAccountNumber += string.Format("amount={0};sum={0};", Page.ExtAccountNumber);
                            try
                            {
                                decimal amount = Convert.ToDecimal(Page.ExtAccountNumber);
                                decimal amountWithCommission = Application.Commission.Get_Amount_From(amount, provider.Service_Id, DateTime.Now);
                                if (BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber))
                                {
                                    amountWithCommission = amount;
                                }
                                Application.CurrentPageType = new Regional_EnterSummEx(Application, amount, amountWithCommission);
                                return;
                            }
                            catch { }
                        }
                        // For service "4406n" the whole extra field is appended, and its "sum"
                        // parameter is read with StringParser. The commission and white-list
                        // handling then match the block above, including the fall-through on any
                        // exception.
                        if (provider.Service_Id == "4406n" && !string.IsNullOrEmpty(Page.ExtAccountNumber))
                        {
                            Application.CurrentAccountNumber += Page.ExtAccountNumber;
                            try
                            {
                                ClientServer.StringParser parser = new ClientServer.StringParser(Page.ExtAccountNumber);
                                decimal sum = Convert.ToDecimal(parser.GetParamValue("sum"));
                                decimal sumWithCommission = Application.Commission.Get_Amount_From(sum, provider.Service_Id, DateTime.Now);
                                if (BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber))
                                {
                                    sumWithCommission = sum;
                                }
                                Application.CurrentPageType = new Regional_EnterSummEx(Application, sum, sumWithCommission);
                                return;
                            }
                            catch { }
                        }

                        // Reached by every other available provider, and by the two parsing blocks
                        // when they throw.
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

    /// <summary>
    /// Bank keyboard entry screen that receives an initial account number. Menu and Back both go to
    /// the Regional index. Next chooses authorization or validation from the last provider's
    /// NeedAuthorization flag, without storing the number.
    /// </summary>
    public class Regional_BankEnterNumber2 : BaseEnterNumberIndividualPageType<Pages.Regional.BankKeyboard2>
    {
        public Regional_BankEnterNumber2(App app, string accountNumber) : base(app, accountNumber) { }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu ||
                    obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_Validate(Application);
                    }
                }
            }
        }

        /// <summary>
        /// The base step runs before the page is disposed; this page type is disposed directly,
        /// with no IDisposable test.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            Page.Dispose();
        }
    }

    /// <summary>
    /// Free-requisites entry screen with the same Menu, Back and Next routing as the bank keyboard
    /// screen.
    /// </summary>
    public class Regional_FreeRequisitNumber : BaseEnterNumberIndividualPageType<Pages.Regional.FreeRequisites>
    {
        public Regional_FreeRequisitNumber(App app, string accountnumber) : base(app, accountnumber) { }

        /// <summary>
        /// Handle is empty, so calling it leaves the current page unchanged.
        /// </summary>
        public override void Handle()
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu ||
                    obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_Validate(Application);
                    }
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            Page.Dispose();
        }
    }

    /// <summary>
    /// Phone-and-document entry screen. It stores the entered number like the generic entry screen,
    /// but on Next it only chooses between authorization and validation, with no service or country
    /// checks.
    /// </summary>
    public class Regional_PhoneAndDocumentNumber : BaseEnterNumberIndividualPageType<Pages.Regional.PhoneAndDocument>
    {
        public Regional_PhoneAndDocumentNumber(App app, string accountnumber) : base(app, accountnumber) { }

        /// <summary>
        /// Empty, so a Handle call leaves the current page as it is.
        /// </summary>
        public override void Handle()
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu ||
                    obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // Best effort, as above: a failure while storing the number is swallowed and
                    // routing continues.
                    try
                    {
                        IEnterNumberPage numberPage = Page;
                        if (numberPage != null)
                        {
                            PassportPaymentsRepository.Instance.AddToDBase(numberPage.AccountNumber);
                        }
                    }
                    catch (Exception) { }

                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_Validate(Application);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the page after the base step. Back from Regional_Authorization rebuilds this
        /// screen as a new instance.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            Page.Dispose();
        }
    }
}
