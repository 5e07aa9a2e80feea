/*
 * Runs the payment step for a LorraRel wallet. After the state is created it sends the request.
 * RequestToLorraRel posts the pending payment with the current user's phone number and password,
 * then shows either success or the error text on the page. Each of the three page buttons returns
 * to LorraRel_Home. Before the next page is shown, the pending sum, account number and provider
 * stored on the application are cleared, so the next payment starts from fresh values.
 */
using System;
using UI;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_PayProcess : BaseValnoRenRequestPageType<Pages.CommonPages.LorraRel.PayProccess>, IAutoRefresh
    {
        public LorraRel_PayProcess(App app)
    	: base(app)
        {
            Page.onBackButtonClick  += Page_onBackButtonClick;
            Page.onNextButtonClick  += Page_onNextButtonClick;
            Page.onCenterButtonClick += Page_onCenterButtonClick;
        }

        public override void Inicialize()
        {
            base.Inicialize();
            // The wallet balance and phone number are shown only when the page implements
            // IValnoRenHomePage.
            if (Page is Pages.IValnoRenHomePage)
            {
                Pages.IValnoRenHomePage wp = Page as Pages.IValnoRenHomePage;
                wp.SetWalletInfo(Application.CurrentLorraRelUser.Balance, Application.CurrentLorraRelUser.PhoneNumber);
            }
        }

        void Page_onCenterButtonClick()
        {
            Handle();
        }
        
        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            Handle();
        }

        /// <summary>
        /// The request is sent only after base.AfterCreate has returned.
        /// </summary>
        public override void AfterCreate()
        {
            base.AfterCreate();
            SendRequest();
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            Application.LorraRelPaymentSum = 0;
            Application.LorraRelAccountNumber = string.Empty;
            Application.LastLorraRelProvider = null;
            // The page is disposed only if it implements IDisposable.
            if (Page is IDisposable)
                (Page as IDisposable).Dispose();
        }

        public override void RequestToLorraRel()
        {
            Pages.IValnoRenRequestPage wp = (Page as Pages.IValnoRenRequestPage);
            bool res = false;
            string messages = string.Empty;

            try
            {
                // LastLorraRelProvider must be set by an earlier screen; if it is null, the
                // resulting exception lands in the catch and shows the connection-failure text.
                var payment = new ClientServer.LorraRel.KitPayment
                {
                    AccountNumber = Application.LorraRelAccountNumber,
                    ProviderId    = Application.LastLorraRelProvider.ProviderId,
                    Summ          = Application.LorraRelPaymentSum
                };

                var result = Application.WebService.SendLorraRelPayments(Application.CurrentLorraRelUser.PhoneNumber, Application.CurrentLorraRelUser.Password, payment);

                // An ErrorCode of 0 means success and leaves messages empty; any other code shows
                // the service's ErrorMessage.
                if (result.ErrorCode == 0)
                    res = true;
                else
                {
                    res = false;
                    messages = result.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
               // res stays false in this branch, so any exception, including one raised while
               // building the payment, is shown as a failure with this text.
               messages = "Ошибка связи с процессинговым центром" + Environment.NewLine + "Повоторите операцию позднее";
            }
            wp.ShowResult(res, messages);
        }
        
        public int TimeOnPage
	    {
	        get { return 60;}
	    }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get { return true;}
        }
    }
}
