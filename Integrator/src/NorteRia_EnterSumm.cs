/*
 * Sum-entry page for the NorteRia flow that ends a payment either as a failure or as an accepted
 * payment. Handle and the Pay button run the same check on Application.CurrentPaymentSum. A zero
 * sum is logged as a failed payment, counted in ZeroCountPayments and sends the user back to
 * NorteRia_Main. Any other sum clears terminal status 22 if it is set, resets ZeroCountPayments to
 * 0 and opens NorteRia_PaymentAccept. The commission button has no effect on this page.
 */
using System;
using System.Windows;
using ClientServer;
using Integrator.States;
using UI;
using Pages.Theme1;

namespace Integrator
{
    /// <summary>
    /// NorteRia sum entry.
    /// </summary>
    public class NorteRia_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        public NorteRia_EnterSumm(App app)
            : base(app)
        {
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
           // Example: after two zero-sum attempts ZeroCountPayments is 2; a third makes it 3, and
           // the next non-zero payment sets it back to 0.
           if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments += 1;
                Application.CurrentPageType = new NorteRia_Main(Application);
            }
            else
            {
                // Status 22 is cleared only when it is currently set, and only on a non-zero
                // payment.
                if (pelranix.TerminalStatus.InStatus(22))
                {
                    pelranix.TerminalStatus.ClearStatus(22);
                }

                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new NorteRia_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Any exception thrown by the base handler or by the routing below is caught and
            // dropped inside this handler.
            try
            {
                // The base handler runs first for every button; the Pay check below runs after it.
                base.nPage_onNavigationButtonClick(obj);

                if (obj is NorteRiaNavigationButton)
                {
                    if (obj is NorteRiaNavigationButton_Pay)
                    {
                        if (Application.CurrentPaymentSum == 0)
                        {
                            pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments += 1;
                            Application.CurrentPageType = new NorteRia_Main(Application);
                        }
                        else
                        {
                            if (pelranix.TerminalStatus.InStatus(22))
                            {
                                pelranix.TerminalStatus.ClearStatus(22);
                            }

                            Application.ZeroCountPayments = 0;
                            Application.CurrentPageType = new NorteRia_PaymentAccept(Application);
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
