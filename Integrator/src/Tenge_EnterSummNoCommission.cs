/*
 * Sum-entry page for Tenge providers without commission. Inicialize fills optional page features
 * found through interfaces: the support phone from the agent details, registration with the Tenge
 * time helper, and the payment-for-terminal text when that setting is on and the country is KZ.
 * Timeout (Handle) and the Pay button both finish the payment. A zero sum counts a zero payment
 * and returns to the Tenge main page; a non-zero sum resets the counter, clears status 22 and
 * opens the payment-accept page.
 */
using System.Windows;
using System.Windows.Controls;
using ClientServer;
using UI;
using Pages;
using Pages.Tenge;
using pelranix;

namespace Integrator
{
    public class Tenge_EnterSummNoCommission : BaseEnterSummPage<EnterSummNoCommission>
    {
        public Tenge_EnterSummNoCommission(App app)
            : base(app)
        {
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();
            ISupportVisualizePage callcenterPage = Page as ISupportVisualizePage;
            if (callcenterPage != null)
            {
                // The phone is set only when the key exists and its value is neither null nor
                // empty; otherwise SetCallCenterPhone is not called.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && (!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"])))
                {
                    callcenterPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }

            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }

            IPaymentForTerminalPage payForTerminal = Page as IPaymentForTerminalPage;
            if (payForTerminal != null && Application.clientsettings.PaymentForTerminal
                && Application.GetCurrentCountry == ClientServer.Country.KZ)
            {
                payForTerminal.SetPaymentForTerminalText();
            }
        }

        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments += 1;
                Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
            }
            else
            {
                if (TerminalStatus.InStatus(22))
                {
                    TerminalStatus.ClearStatus(22);
                }
                Application.ZeroCountPayments = 0;

                Application.CurrentPageType = new Tenge_PaymentAccept(Application);
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                // The base handler runs first for every button. Any exception thrown in this
                // method is caught and discarded.
                base.nPage_onNavigationButtonClick(obj);
                if (obj is VELRELINNavigationButton)
                {
                    // Кнопка оплаты
                    if (obj is VELRELINNavigationButton_Pay)
                    {
                        // This follows the same rule as Handle. For example, a sum of 0 increments
                        // ZeroCountPayments and goes to the main page, while any positive sum sets
                        // it back to 0 and opens Tenge_PaymentAccept.
                        if (Application.CurrentPaymentSum == 0)
                        {
                            Logs.AddMessageToLog("Платеж завершился неудачей!");
                            Application.ZeroCountPayments += 1;
                            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            if (TerminalStatus.InStatus(22))
                            {
                                TerminalStatus.ClearStatus(22);
                            }
                            Application.ZeroCountPayments = 0;

                            Application.CurrentPageType = new Tenge_PaymentAccept(Application);
                        }
                        return;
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
            Page.Dispose();
        }
    }
}
