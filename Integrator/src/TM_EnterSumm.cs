/*
 * Sum-entry page for the TM flow, where Handle and the VELRELIN Pay button apply the same outcome
 * rule. A zero Application.CurrentPaymentSum is logged as a failed payment, increments
 * ZeroCountPayments and returns to the page from TM_IndexFactory.GetInstance(Application, true). A
 * non-zero sum clears terminal status 22 when it is set, resets ZeroCountPayments to 0 and opens
 * TM_PaymentAccept. Dispose also releases the page control.
 */
using System;
using System.Windows.Threading;
using ClientServer;
using Pages.TM;
using Integrator.States.TM.Factories;
using UI;

namespace Integrator
{
    public class TM_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        public TM_EnterSumm(App app)
            : base(app)
        {
        }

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
                pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments += 1;
                Application.CurrentPageType = TM_IndexFactory.GetInstance(Application,true);
            }
            else
            {
                if (pelranix.TerminalStatus.InStatus(22))
                {
                    pelranix.TerminalStatus.ClearStatus(22);
                }

                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new TM_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Exceptions from the base handler or from the routing below are caught and discarded
            // inside this handler.
            try
            {
                base.nPage_onNavigationButtonClick(obj);

                // The as cast yields null for every other button, so only Pay triggers the sum
                // check after the base handler has run.
                if ((obj as VELRELINNavigationButton_Pay) != null)
                {
                   if (Application.CurrentPaymentSum == 0)
                    {
                        pelranix.Logs.AddMessageToLog("Платеж завершился неудачей!");
                        Application.ZeroCountPayments += 1;
                        Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
                   }
                   else
                   {
                    if (pelranix.TerminalStatus.InStatus(22))
                    {
                        pelranix.TerminalStatus.ClearStatus(22);
                    }

                    Application.ZeroCountPayments = 0;
                    Application.CurrentPageType = new TM_PaymentAccept(Application);
                   }
                }
            }
            catch (Exception) { }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The page control is disposed after the base disposal.
            Page.Dispose();
        }
    }
}
