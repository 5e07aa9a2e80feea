/*
 * Amount entry state for the SollaTro theme, built on BaseEnterSummPage. For Next, the base
 * handler runs first. Then a zero sum is logged as a failed payment and sends the customer to the
 * SollaTro index, and any other sum moves on to payment acceptance. Handle applies the same zero
 * check, but with a nonzero sum it only clears terminal status 22 and stays on the page.
 */
using pelranix;
using UI;
using Pages.SollaTro;
using Integrator.States.SollaTro;
using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Amount entry for SollaTro. A zero sum counts as a failed payment, and a later nonzero sum
    /// resets that counter.
    /// </summary>
    public class SollaTroEnterSum : BaseEnterSummPage<EnterSumPage>
    {
        public SollaTroEnterSum(App app) : base(app) {}
        /// <summary>
        /// Overridden with an empty body, so the commission button does nothing on this page.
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
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
            }
            else
            {
                // Status 22 is cleared only if it is currently set.
                if (TerminalStatus.InStatus(22))
                    TerminalStatus.ClearStatus(22);
                Application.ZeroCountPayments = 0;
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Any exception from the base handler or from the navigation below is swallowed, and
            // the state stays as it was at the point of failure.
            try
            {
                // Whatever the base handler sets for the Next button is replaced by the assignment
                // below.
                base.nPage_onNavigationButtonClick(obj);

                if (obj != null && obj is SollaTroNavigationButton && obj is SollaTroNavigationButton_Next)
                {
                    if (Application.CurrentPaymentSum == 0)
                    {
                        Logs.AddMessageToLog("Платеж завершился неудачей!");
                        Application.ZeroCountPayments++;
                        Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
                    }
                    else
                        Application.CurrentPageType = new SollaTroPaymentAccept(Application);

                    return;
                }
            }
            catch
            {
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            Page.Dispose();
        }
    }
}
