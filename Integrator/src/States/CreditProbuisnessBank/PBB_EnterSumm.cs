/*
 * Cash-entry page for the ProBuisnessBank application. Inicialize resets the accumulated amount,
 * plays the prompt and subscribes HandleCall to escrow. Each note adds to
 * PBBGlobalValues.AmountFrom, and the page shows that total split into a service part and a
 * remainder. The control button either abandons a zero-sum payment and returns to the index, or
 * moves on to PBB_Confirm.
 */
using Pages.Banner.ProBuisnessBank;
using Pages.Banner.ProBuisnessBank.Helpers;
using System.Threading;
namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_EnterSumm : BaseEnterSummPage<EnterSummPage>
    {
        public PBB_EnterSumm(App app)
            : base(app)
        {
            Page = new EnterSummPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }
        public override void Inicialize()
        {
            // AmountFrom is static and shared, so it is reset here so that each visit counts from
            // zero.
            PBBGlobalValues.AmountFrom = 0;
            PlaySound("EnterSum.wav");
            Application.onEscrow += HandleCall;
        }
        private void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
        {
            // A zero sum is logged as a failed payment and counted in ZeroCountPayments before
            // leaving through Handle; a paid attempt resets that counter to 0 further down.
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж 'Заявка в Пробизнесс банк' завершился неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments++;
                Handle();
                return;
            }
            // Status 22 is cleared only when it is currently set.
            if(pelranix.TerminalStatus.InStatus(22))
            {
                pelranix.TerminalStatus.ClearStatus(22);
            }
            Application.ZeroCountPayments = 0;
            Application.CurrentPageType = new PBB_Confirm(Application);
        }
        /// <summary>
        /// Overridden with an empty body, so the commission button does nothing on this page.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
        }
        public override void Handle()
        {
            if (PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }
        /// <summary>
        /// The amount is added on the event's thread, while the display update is queued to the
        /// page dispatcher.
        /// </summary>
        public override void HandleCall(int value)
        {
            PBBGlobalValues.AmountFrom += value;
            Page.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                Page.SetAllSumm(PBBGlobalValues.AmountFrom);
                // Example with MinPaymentSumm 100: a total of 250 shows service 100 and mobile
                // 150. A total of 80, or exactly 100, puts the whole amount in the service part
                // and leaves the mobile sum unset.
                if (PBBGlobalValues.AmountFrom > PBBGlobalValues.PBBProvider.MinPaymentSumm)
                {
                    Page.SetServiceSumm((decimal)PBBGlobalValues.PBBProvider.MinPaymentSumm);
                    Page.SetMobileSumm(PBBGlobalValues.AmountFrom - (decimal)PBBGlobalValues.PBBProvider.MinPaymentSumm);
                }
                else Page.SetServiceSumm(PBBGlobalValues.AmountFrom);
            }
            ));
        }
    }
}
