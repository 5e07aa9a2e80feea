/*
 * Sum-entry step of the GarmeBex flow that decides, once pay is pressed or Handle is called,
 * whether to return to the index or go on to payment acceptance. A zero CurrentPaymentSum logs a
 * failure, increments ZeroCountPayments and opens the index from GarmeBex_IndexFactory. Any other
 * sum clears terminal status 22 if it is set, resets ZeroCountPayments to 0 and opens
 * GarmeBex_PaymentAccept.
 */
using UI;
using pelranix;
using Integrator.States.GarmeBexTheme.Factories;

namespace Integrator
{
    public class GarmeBex_EnterSumm : BaseEnterSummPage<Pages.GarmeBexTheme.EnterSumm>
    {
        public GarmeBex_EnterSumm(App app) : base(app)
        {
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        /// <summary>
        /// Makes the same decision as the pay-button branch in nPage_onNavigationButtonClick.
        /// </summary>
        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
                return;
            }

            if (TerminalStatus.InStatus(22))
            {
                TerminalStatus.ClearStatus(22);
            }

            Application.ZeroCountPayments = 0;

            Application.CurrentPageType = new GarmeBex_PaymentAccept(Application);
        }

        /// <summary>
        /// The base handling runs first for every button, and only the pay button then picks the
        /// next page. Any exception, from the base call or from the page change, is swallowed, so
        /// the current page stays.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                base.nPage_onNavigationButtonClick(obj);
                if (obj is VELRELINNavigationButton_Pay)
                {
                    if (Application.CurrentPaymentSum == 0)
                    {
                        Logs.AddMessageToLog("Платеж завершился неудачей!");
                        Application.ZeroCountPayments++;
                        Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
                    }
                    else
                    {
                        if (TerminalStatus.InStatus(22))
                        {
                            TerminalStatus.ClearStatus(22);
                        }

                        Application.ZeroCountPayments = 0;

                        Application.CurrentPageType = new GarmeBex_PaymentAccept(Application);
                    }
                    return;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Base state is disposed before the page itself.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Page.Dispose();
        }
    }
}
