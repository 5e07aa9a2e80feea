/*
 * Shows the payment receipt for the LorraRel service. When the constructor says the payment is
 * complete, it also adds the paid sum to the current user's balance. Money acceptors are switched
 * off after the base handling. Leaving goes to the home screen for a completed payment and to the
 * promo screen otherwise.
 */
using System;
using Pages.CommonPages.LorraRel;

namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Подтверждение. Чек оплаты
    /// </summary>
    public class LorraRel_PaymentAccept : BasePaymentAcceptPageType<PaymentAccept>
    {
        private bool PaymentReady;

        public LorraRel_PaymentAccept(App app , bool isPaymentReady = false)
            : base(app)
        {
            this.Page.onExitButtonClick += new Action(Page_onExitButtonClick);
            this.PaymentReady = isPaymentReady;
        }

        public override void DownloadComplete()
        {
            try
            {
                // Example: a balance of 200 and a CurrentPaymentSum of 50 give 250. Without a user
                // or a ready payment, the balance is not touched.
                if (PaymentReady && this.Application.CurrentLorraRelUser != null)
                {
                    decimal sumInBalance = this.Application.CurrentLorraRelUser.Balance +
                                this.Application.CurrentPaymentSum;

                    this.Application.CurrentLorraRelUser.SetBalance(sumInBalance);
                }
                base.DownloadComplete();

                this.Application.DesactivateValidator();
                this.Application.DesactivateCoinAcceptor();
            }
            catch (Exception exc)
            {
                // Failures here, including those from the base call, are logged and not rethrown.
                pelranix.Logs.AddToExceptionLog("LorraRel_PaymentAccept.DownloadComplete()", exc);
            }
        }


        void Page_onExitButtonClick()
        {
            Handle();
        }


        public override void Handle()
        {
            if (PaymentReady)
                this.Application.CurrentPageType = new LorraRel_Home(this.Application);
            else
                this.Application.CurrentPageType = new LorraRel_Promo(this.Application);
        }

        public override bool MayBeRefresh
        {
            // Auto-refresh is allowed only when no payment sum is pending.
            get { return this.Application.CurrentPaymentSum == 0; }
        }
    }
}
