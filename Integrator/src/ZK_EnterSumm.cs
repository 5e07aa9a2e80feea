/*
 * Sum-entry page where Handle and the Pay button have the same outcome. With a zero sum, it logs a
 * failure, counts one more zero-sum payment and returns to the main page; otherwise it clears a
 * temporary jam status if set, resets the zero count and opens the payment-accept page. Commission
 * clicks do nothing, and Dispose disposes the page after the base.
 */
using UI;
using Pages;
using pelranix;
using ClientServer;

namespace Integrator
{
    public class ZK_EnterSumm : BaseEnterSummPage<Pages.ZahlKult.ZKEnterSumm>
    {
        public ZK_EnterSumm(App app)
			: base(app)
        {
        }

        /// <summary>
        /// Empty override, so the commission button has no effect on this page.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override void Handle()
        {
            // Example: two zero-sum exits in a row leave ZeroCountPayments at 2, and a later
            // nonzero payment resets it to 0.
            if (Application.CurrentPaymentSum == 0) //если ничего не введено.
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
            }
            else
            {
                // The jam status is cleared only when set, and only on the paying path.
                if (TerminalStatus.InStatus((long)TerminalStatusParametrs.TemporaryJam))
                    TerminalStatus.ClearStatus((long)TerminalStatusParametrs.TemporaryJam);
                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new ZK_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                // The base handler runs first, so any navigation it does happens before the Pay
                // check; exceptions from either are swallowed.
                base.nPage_onNavigationButtonClick(obj);
                if (obj is VELRELINNavigationButton)
                {
                    if (obj is VELRELINNavigationButton_Pay)
                    {
                        if (Application.CurrentPaymentSum == 0) //если ничего не введено.
                        {
                            pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments++;
                            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            if (TerminalStatus.InStatus((long)TerminalStatusParametrs.TemporaryJam))
                                TerminalStatus.ClearStatus((long)TerminalStatusParametrs.TemporaryJam);
                            Application.ZeroCountPayments = 0;
                            Application.CurrentPageType = new ZK_PaymentAccept(Application);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Disposes the page object itself after base disposal.
            this.Page.Dispose();
        }
    }
}
