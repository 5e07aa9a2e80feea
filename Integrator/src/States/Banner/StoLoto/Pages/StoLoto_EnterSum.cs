/*
 * Runs the sum-entry step of a StoLoto payment. On Inicialize it plays a prompt and subscribes to
 * the application's escrow event, then refreshes the entered and remaining amounts as each escrow
 * call arrives. Pressing a control button stops the validator. A zero payment is then aborted back
 * to the index page; any other payment moves on to the wait state.
 */
using UI;
using Integrator.States.Banner.StoLoto.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto;
using pelranix;
using System.Windows.Threading;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_EnterSum : BaseEnterSummPage<global::Pages.Banner.StoLoto.StoLoto_EnterSumPage>
    {
        public StoLoto_EnterSum(App app)
            : base(app)
        {
            Page = new StoLoto_EnterSumPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        public override void Inicialize()
        {
            PlaySound("EnterSum.wav");         
            Application.onEscrow += HandleCall;
        }

        /// <summary>
        /// The button value is not examined, so every control button ends sum entry in the same
        /// way.
        /// </summary>
        void Page_onControlButtonClick(SLControlButton obj)
        {
            Application.DesactivateValidator();


            // A zero sum counts as a failed attempt: ZeroCountPayments grows by one for each such
            // attempt and is reset to 0 only when a non-zero payment goes ahead.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Оплата СтоЛото завершилась неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments += 1;
                Handle();
                return;
            }

            if (TerminalStatus.InStatus(22))
            {
                TerminalStatus.ClearStatus(22);
            }




            Application.ZeroCountPayments = 0;

            Application.CurrentPageType = new StoLoto_Wait(Application);
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            Application.DesactivateValidator();

            if (SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (SLGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                SLGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public override void HandleCall(int value)
        {
            // The work is posted to the page's dispatcher, so the page is updated on its own
            // thread. Example: with SumToPay 500, a CurrentPaymentSum of 300 shows 200 remaining,
            // and 600 shows 0 rather than a negative amount. A sum of 20000 or more also stops the
            // validator.
            Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
            {
                Page.SetEnteredSumm(Application.CurrentPaymentSum);
                if (Application.CurrentPaymentSum >= 20000)
                    Application.DesactivateValidator();
                if (Application.CurrentPaymentSum < SLGlobalValues.SumToPay)
                {
                    Page.SetRemainSumm(SLGlobalValues.SumToPay - Application.CurrentPaymentSum);
                }
                else
                {
                    Page.SetRemainSumm(0);
                }
            }));
        }
    }
}
