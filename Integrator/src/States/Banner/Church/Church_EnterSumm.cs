/*
 * Church donation sum-entry screen. Inicialize resets the running total and subscribes to
 * bill-acceptor escrow events. Each inserted note (HandleCall) adds to the shared
 * ChurchGlobalValues.AmountFrom and updates the entered and remaining sums on the UI thread. On a
 * control button, a zero payment counts as a failure and returns to the origin index; otherwise
 * the no-money status is cleared and the success screen opens. Handle returns to the VELRELIN or
 * Regional index, chosen by the recorded origin page.
 */
using System;
using System.Threading;
using System.Windows.Threading;

using ClientServer;
using Pages.Banner.Church;
using Pages.Banner.Church.Helpers;
using Integrator.States.Church;
using pelranix;

namespace Integrator.States.Banner.Church
{
    /// <summary>
    /// Класс страницы ввода суммы для церквей
    /// </summary>
    public class Church_EnterSumm : BaseEnterSummPage<EnterSummPage>
    {
        public Church_EnterSumm(App app)
            : base(app)
        {
            // The page is created here, and its control buttons are wired to the handler that ends
            // sum entry.
            Page = new EnterSummPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
            // The shared total starts at zero on each visit, before any escrow event can add to
            // it.
            ChurchGlobalValues.AmountFrom = 0;
            PlaySound("EnterSum.wav");
            // From here on, every note placed in escrow calls HandleCall.
            Application.onEscrow += new Action<int>(HandleCall);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            // A zero sum is logged with the service id and adds one to ZeroCountPayments before
            // returning to the origin index.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж на провайдера '" + ChurchGlobalValues.ServiceID + "' завершился неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments += 1;
                Handle();
            }
            else
            {
                // Any non-zero payment clears the NoMoney terminal status and resets the
                // zero-payment counter.
                if (TerminalStatus.InStatus((long)SystemStatuses.NoMoney))
                {
                    TerminalStatus.ClearStatus((long)SystemStatuses.NoMoney);
                }

                Application.ZeroCountPayments = 0;

                Application.CurrentPageType = new Integrator.States.Church.Church_Success(Application);
            }
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }
        /// <summary>
        /// Переопределение базового метода
        /// </summary>
        public override void Handle()
        {
            // The validator is deactivated before leaving, so no more notes are accepted on this
            // screen.
            Application.DesactivateValidator();
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                // The two checks are independent. A VELRELIN origin page leads to its index, a
                // Regional one to the Regional index, and any other origin leaves the screen in
                // place.
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index || ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main || ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }
        /// <summary>
        /// Обработать событие отправки сообшения приложению об опускании купюры в купюроприемник
        /// </summary>
        /// <param name="value"></param>
        public override void HandleCall(int value)
        {
            // The total is updated at once on the calling thread; the page update is queued on its
            // dispatcher and reads the total when it runs.
            ChurchGlobalValues.AmountFrom += value;

            Page.Dispatcher.BeginInvoke(new ThreadStart(
                delegate
                {
                    Page.SetEnteredSumm(ChurchGlobalValues.AmountFrom);
                    // The remaining sum never goes below zero. For example, with PaymentSumm 1000
                    // and notes of 500 then 1000, the screen shows remaining 500, then 0 with 1500
                    // entered.
                    if (ChurchGlobalValues.AmountFrom < ChurchGlobalValues.PaymentSumm)
                    {
                        Page.SetRemainSumm(ChurchGlobalValues.PaymentSumm - ChurchGlobalValues.AmountFrom);
                    }
                    else
                    {
                        Page.SetRemainSumm(0);
                    }
                })
            );
        }
    }
}
