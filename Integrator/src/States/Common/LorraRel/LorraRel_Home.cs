/*
 * Wallet home screen state for LorraRel. The constructor builds the Home page and wires its five
 * buttons. DownloadComplete and RequestToLorraRel fill the page with the current user's balance
 * and phone number. Next calls the base SendRequest. Back and the IAutoRefresh Handle end the
 * session, while the Replenish, Services and Reports buttons each open their own state.
 */
using System;
using Pages;
using Pages.CommonPages.LorraRel;
using UI;
using ClientServer;
using pelranix.LorraRel;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_Home : BaseValnoRenRequestPageType<Home>, IAutoRefresh
    {
        public LorraRel_Home(App app): base(app)
        {
            Page = new Pages.CommonPages.LorraRel.Home();

            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);
            Page.onServicesButtonClick += new Action(Page_onServicesButtonClick);
            Page.onReportsButtonClick += new Action(Page_onReportsButtonClick);
            Page.onReplanishButtonClick += new Action(Page_onReplanishButtonClick);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();

            // CurrentLorraRelUser is read without a null check, so a wallet user must be set
            // before this page finishes loading.
            if (Page != null)
                Page.SetWalletInfo(Application.CurrentLorraRelUser.Balance, Application.CurrentLorraRelUser.PhoneNumber);
        }

        public override void RequestToLorraRel()
        {
            IValnoRenRequestPage _page = Page as IValnoRenRequestPage;
            string _errorMessage = string.Empty;

            try
            {
                string msisdn = Application.CurrentLorraRelUser.PhoneNumber;
                string pass = Application.CurrentLorraRelUser.Password;
                string errMessage = string.Empty;
                // A negative balance is the failure signal. The phone number and error text are
                // logged, the stored balance is left unchanged, and ShowResult receives false.
                decimal balance = Application.WebService.GetLorraRelBalance(msisdn, pass, out errMessage);
                bool operationresult = false;
                if (balance >= 0)
                {
                    operationresult = true;
                    Application.CurrentLorraRelUser.SetBalance(balance);
                }
                else
                {
                    string commonmessage = string.Format("LorraRel_GetBalance: {0}; {1}", msisdn, errMessage);
                    pelranix.Logs.AddToProgrammerLog(commonmessage);

                }
                // ShowResult gets errMessage in both branches, so on success it may carry whatever
                // text the service returned, possibly empty.
                if (_page != null)
                    _page.ShowResult(operationresult, errMessage);

                // Refreshes the wallet panel with the stored balance: the new value, e.g. 150.00,
                // after a successful query, or the earlier value when the query returned a
                // negative number.
                if (Page != null)
                    Page.SetWalletInfo(Application.CurrentLorraRelUser.Balance, Application.CurrentLorraRelUser.PhoneNumber);
            }
            catch
            {
                // Any exception, including one from a missing current user, replaces the result
                // with a fixed connection-error text; the wallet panel is not refreshed on this
                // path.
                _errorMessage = "Ошибка связи с процессинговым центром" + Environment.NewLine + "Повоторите операцию позднее";

                if (_page != null)
                    _page.ShowResult(false, _errorMessage);
            }
        }

        #region Event

        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            SendRequest();
        }

        void Page_onReplanishButtonClick()
        {
            Application.CurrentPageType = new LorraRel_EnterSumm2(Application);
        }

        void Page_onServicesButtonClick()
        {
            // Services open only if LorraRel providers are loaded and non-empty. Otherwise the
            // click just writes a log entry.
            if (ProvidersManager.Instance.LorraRelProviders != null
                && ProvidersManager.Instance.LorraRelProviders.Items != null
                && ProvidersManager.Instance.LorraRelProviders.Items.Length > 0)
                Application.CurrentPageType = new LorraRel_Service(Application);
            else
                pelranix.Logs.AddToProgrammerLog("Провайдеры lorrarel не подгружены");
        }

        void Page_onReportsButtonClick()
        {
            Application.CurrentPageType = new LorraRel_ReportFull(Application);
        }

        #endregion

        #region IBasePageType

        public override void Inicialize()
        {
        }

        #endregion

        #region IAutoRefresh

        public int TimeOnPage
        {
            // TimeOnPage is 90 here, against 30 and 15 on the other auto-refresh pages in this
            // group.
            get { return 90; }
        }

        /// <summary>
        /// Used both for Back and for timeout. Clearing CurrentLorraRelUser ends the wallet session
        /// before returning to promo.
        /// </summary>
        public void Handle()
        {
            Application.CurrentLorraRelUser = null;
            Application.CurrentPageType = new LorraRel_Promo(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}
