/*
 * Enter-number step of the LorraRel wallet payment on a multi-field form. Inicialize takes the
 * last chosen provider and the current user, builds the form model and the wallet display, and
 * subscribes to number entry. Each entry is checked for a parsable sum that fits the user's
 * balance and the provider's limits, and any error is shown on the page. BeforeNavigateOnNextPage
 * extracts the account and sum from the entered string into Application and then disposes the
 * page. Back and Center return home, Next goes to payment processing and Replanish goes to the
 * top-up sum screen.
 */
using System;

using pelranix;

using UI;

using Pages;
using Pages.CommonPages.LorraRel;
using MultiForm.Model;
using MultiForm;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_MultiForm : BasePageType<EnterNumberMultiForm>, IAutoRefresh
    {
        pelranix.LorraRel.Provider _provider;
        public LorraRel_MultiForm(App app)
            : base(app)
        {
            Page = new EnterNumberMultiForm();
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);
            Page.onCenterButtonClick += new Action(Page_onCenterButtonClick);
            Page.onReplanishButtonClick += new Action(Page_onReplanishButtonClick);
        }
        /// <summary>
        /// Set only in Inicialize from Application.LastLorraRelProvider; the validation and account
        /// extraction below read it.
        /// </summary>
        public pelranix.LorraRel.Provider Prov
        {
            get
            {
                return _provider;
            }
            private set
            {
                _provider = value;
            }
        }

        /// <summary>
        /// Back and Center both go through Handle, which opens LorraRel_Home.
        /// </summary>
        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            Application.CurrentPageType = new LorraRel_PayProcess(Application);
        }

        void Page_onCenterButtonClick()
        {
            Handle();
        }

        void Page_onReplanishButtonClick()
        {
            Application.CurrentPageType = new LorraRel_EnterSumm2(Application);
        }
        void page_onNumberEntered()
        {
            try
            {
                ILorraRelEnterNumberPage iPage = Page;
                if (null != iPage)
                {
                    // The entered value is read as a parameter string, and only its sum parameter
                    // is validated here.
                    ClientServer.StringParser parser = new ClientServer.StringParser(iPage.AccountNumber);
                    string sSumm = parser.GetParamValue("sum");
                    if (!string.IsNullOrEmpty(sSumm))
                    {
                        decimal Summ;
                        // Parsing is tried first with commas replaced by dots and then with dots
                        // replaced by commas, so either separator the user typed can match the
                        // current culture's decimal separator.
                        if (!decimal.TryParse(sSumm.Replace(",", "."), out Summ) && !decimal.TryParse(sSumm.Replace(".", ","), out Summ))
                        {
                            iPage.SetError(true, "Невозможно определить сумму платежа", false);
                            return;
                        }
                        // The balance check runs first, and only its error passes true as the
                        // third SetError argument. The provider range is checked after it and is
                        // inclusive at both ends, so a sum equal to MinPaymentSumm or
                        // MaxPaymentSumm passes.
                        if (Summ > Application.CurrentLorraRelUser.Balance)
                        {
                            iPage.SetError(true, "Указанная сумма больше Вашего баланса на счету", true);
                            return;
                        }
                        else if (Summ > Prov.MaxPaymentSumm || Summ < Prov.MinPaymentSumm)
                        {
                            iPage.SetError(true, "Указанная неверная сумма платежа", false);
                            return;
                        }
                        iPage.SetError(false, string.Empty, false);
                    }
                    else
                    {
                        iPage.SetError(true, "Невозможно определить сумму платежа", false);
                        return;
                    }
                }
            }
            catch { }
        }

        public override void Inicialize()
        {
            ILorraRelEnterNumberPage iPage = Page;
            IValnoRenHomePage walletPage = Page;
            Prov = Application.LastLorraRelProvider;
            string phone = Application.CurrentLorraRelUser.PhoneNumber;
            MultiForm.Model.MultiForm model = null;
            try
            {
                // If conversion throws, model stays null and SetModel receives null.
                model = MultiFormConverter.ConvertFromLorraRelProvider(Prov, phone);
            }
            catch { }
            if (null != iPage)
            {
                iPage.SetProvider(Prov);
                iPage.SetModel(model);
                // The number-entry handler is attached here rather than in the constructor, after
                // the provider and model have been set on the page.
                iPage.onNumberEntered += new Action(page_onNumberEntered);
            }
            if (null != walletPage)
            {
                walletPage.SetWalletInfo(Application.CurrentLorraRelUser.Balance, Application.CurrentLorraRelUser.PhoneNumber);
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            string account;
            string sSumm;
            decimal Summ;
            try
            {
                ClientServer.StringParser parser = new ClientServer.StringParser(Page.AccountNumber);

                sSumm = parser.GetParamValue("sum");
                // If "sum" is missing, sSumm is null and Replace throws; the catch logs it
                // and clears the stored account and sum.
                if (!decimal.TryParse(sSumm.Replace(",", "."), out Summ) && !decimal.TryParse(sSumm.Replace(".", ","), out Summ))
                {
                    throw new Exception("Ошибка определения суммы платежа");
                }
                // Simple forms carry the account in its own parameter; otherwise the account is
                // the whole parameter string with sum removed.
                if (Prov.IsSimpleInputForm())
                {
                    account = parser.GetParamValue("account");
                }
                else
                {
                    account = parser.Remove("sum");
                }

                Application.LorraRelAccountNumber = account;
                Application.LorraRelPaymentSum = Summ;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("LorraRel_MultiForm.BeforeNavigateOnNextPage()", ex);
                // Any failure, including a missing or unparsable sum, stores null and 0 instead of
                // partial values.
                Application.LorraRelAccountNumber = null;
                Application.LorraRelPaymentSum = 0;
            }
            // Disposal comes after extraction because AccountNumber is read from the page above.
            if (Page is IDisposable)
            {
                ((IDisposable)Page).Dispose();
            }
        }
        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}
