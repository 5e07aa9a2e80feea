/*
 * SollaTro screen for paying a fixed sum. The constructor stores the total and the sum with
 * commission in static FixedSumHelper fields. Base navigation runs first; on Next, a zero sum goes
 * back to the index and any other sum opens the payment-acceptance page. Handle also returns to
 * the index on a zero sum, but for a non-zero sum it only clears the NoMoney status and the zero
 * counter.
 */
using System.Windows.Threading;
using ClientServer;
using Integrator.States.SollaTro.Factories;
using pelranix;

using UI;
using Pages.SollaTro;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Класс страницы ввода фиксированной суммы SollaTro
    /// </summary>
    public class SollaTroEnterFixedSum : BaseEnterSummPage<EnterFixedSumPage>
    {
        public SollaTroEnterFixedSum(App app, decimal totalSum, decimal sumWithComission)
            : base(app)
        {
            // These statics are shared and stay set until the next instance overwrites them.
            Pages.SollaTro.Helpers.FixedSumHelper.ServiceSumm = totalSum;
            Pages.SollaTro.Helpers.FixedSumHelper.SummWithComission = sumWithComission;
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
            // A zero sum is logged and counted, then the index is reopened through its factory
            // with true.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments += 1;

                Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
            }
            else
            {
                // A non-zero sum clears NoMoney and resets the counter but does not change the
                // current page here.
                if (TerminalStatus.InStatus((long)SystemStatuses.NoMoney))
                {
                    TerminalStatus.ClearStatus((long)SystemStatuses.NoMoney);
                }

                Application.ZeroCountPayments = 0;
            }
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            try
            {
                // The base handler runs first and handles Back; only Next is processed below.
                base.nPage_onNavigationButtonClick(obj);

                if (obj != null)
                {
                    if (obj is SollaTroNavigationButton)
                    {
                        #region NavigationButton Back - выполняется по умолчанию

                        #endregion

                        #region NavigationButton Next
                        if (obj is SollaTroNavigationButton_Next)
                        {
                            //Алгоритм продолжения платежа
                            if (Application.CurrentPaymentSum == 0)
                            {
                                Logs.AddMessageToLog("Платеж завершился неудачей!");
                                Application.ZeroCountPayments += 1;

                                // On Next with a zero sum, the failure is logged and counted, and
                                // the index reopens.
                                Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
                            }
                            else
                            {
                                //если все нормально то переходим к странице принятия платежа
                                Application.CurrentPageType = new SollaTroPaymentAccept(Application);
                            }
                            // The return ends handling after Next. Any exception in this method is
                            // swallowed by the empty catch.
                            return;
                        }
                        #endregion
                    }
                }
            }
            catch
            { }
        }

        public override void Dispose()
        {
            // The page is disposed after the base clean-up.
            base.Dispose();

            Page.Dispose();
        }
    }

}
