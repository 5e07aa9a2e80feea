/*
 * Collects an inserted cash amount for a Utinet payment and shows how it is split. Inicialize
 * resets the running total and subscribes HandleCall to the application's escrow event. Each
 * escrowed value is added to the total and the page is updated through its dispatcher. The control
 * button either returns to the index page for a zero sum or continues to Utinet_Confirm.
 */
using System.Threading;
using pelranix;
using Pages.Banner.Utinet;
using Pages.Banner.Utinet.Helpers;

namespace Integrator.States.Utinet
{
    public class Utinet_EnterSumm  : BaseEnterSummPage<EnterSummPage>
    {
        private string City;
        public Utinet_EnterSumm(App app)
            : base(app)
        {
            // Any exception while reading the city, such as missing client settings, leaves City
            // as an empty string.
            try
            {
                 City = app.clientsettings.City;
            }
            catch
            {
                City = string.Empty;
            }
            Page = new EnterSummPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }
        public override void Inicialize()
        {
            // The total is reset before subscribing to escrow, so amounts from earlier payments
            // are not counted.
            UtinetGlobalValues.AmountFrom = 0;
            PlaySound("EnterSum.wav");
            Application.onEscrow += HandleCall;
        }


        private void Page_onControlButtonClick(ControlButton obj)
        {
            // A zero payment is logged and counted in ZeroCountPayments, and the user is sent back
            // to the index page.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж Utinet завершился неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments++;
                Handle();
                return;
            }
            // A nonzero payment clears the ZeroSumma status if it is set and resets the
            // zero-payment counter before moving to confirmation.
            if (TerminalStatus.InStatus(pelranix.TerminalStatuses.ZeroSumma))
            {
                TerminalStatus.ClearStatus(pelranix.TerminalStatuses.ZeroSumma);
            }
            Application.ZeroCountPayments = 0;
            Application.CurrentPageType = new Utinet_Confirm(Application);
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            // Goes back to the index matching the stored page's type; if the page is null or of
            // neither type, the current page does not change.
            if (UtinetGlobalValues.PaymentSystemIndexPage != null)
            {
                if (UtinetGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (UtinetGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }


        public override void HandleCall(int value)
        {
            // The total is updated outside the dispatcher call; only the page setters run through
            // Page.Dispatcher.
            UtinetGlobalValues.AmountFrom += value;

            Page.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                Page.SetAllSumm(UtinetGlobalValues.AmountFrom);
                // An amount above the due sum is split. For example, with SummToPay 100 and
                // AmountFrom 150, the service sum shows 100 and the mobile sum shows 50. At or
                // below 100, only the service sum is set, to the full amount.
                if (UtinetGlobalValues.AmountFrom > UtinetGlobalValues.SummToPay)
                {
                    Page.SetServiceSumm(UtinetGlobalValues.SummToPay);
                    Page.SetMobileSumm(UtinetGlobalValues.AmountFrom - UtinetGlobalValues.SummToPay);
                }
                else
                {
                    Page.SetServiceSumm(UtinetGlobalValues.AmountFrom);
                }
            }));
        }
    }
}
