/*
 * Amount-entry state for the wallet flow. After the page is drawn, it starts a separate thread
 * that registers the current account number through the web service. The pay button leads to
 * Handle once the application accepts the click. Handle branches on the collected sum: a zero sum
 * returns to promo, and a nonzero sum moves to payment acceptance.
 */
using System;
using Pages.CommonPages.LorraRel;
using pelranix;
using UI;
using System.Threading;

namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Amount entry for the Valnoren. Wallet registration is started in the background while the
    /// customer enters the amount.
    /// </summary>
    public class LorraRel_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        void SetBackgroundRegister()
        {
            string RegMessage = "";
                    Logs.AddToProgrammerLog("Выполняется фоновая регистрация Kit-кошелька. " + Application.CurrentAccountNumber);
            try
            {
                // A false result only logs RegMessage; a failed registration does not change the
                // page flow.
                bool res = Application.WebService.ValnoRenRegister(Application.CurrentAccountNumber, out RegMessage);

                if (!res)
                {
                    Logs.AddToProgrammerLog("Ошибка регистрация Kit-кошелька. " + RegMessage);
                }
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog("Ошибка фоновой регистрации", e);
            }
        }

        public override void AfterCreate()
        {
            base.AfterCreate();
            
            // The thread is neither joined nor stored, so AfterCreate returns at once and amount
            // entry continues while the call runs.
            Thread newthread = new Thread(SetBackgroundRegister);

            newthread.Start();
        }

        public LorraRel_EnterSumm(App app) : base(app)
        {
            Page.onPayButtonClick += new Action(Page_onPayButtonClick);
        }

        void Page_onPayButtonClick()
        {
            try
            {
                // When PayButtonClick refuses the click, the thrown exception is swallowed by the
                // empty catch below, so Handle is skipped and the page stays.
                if (!Application.PayButtonClick())
                    throw new Exception("Нельзя защитывать клик!");

                Handle();
            }
            catch { }            
        }

        protected override void esPage_onCommissionButtonClick() { }

        #region IBasePageType

        public override void Handle()
        {
            // A zero sum means nothing was collected. ZeroCountPayments grows by one per such
            // attempt and goes back to 0 on the next nonzero payment.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;
                Application.CurrentAccountNumber = string.Empty;
                Application.CurrentPageType = new LorraRel_Promo(Application);
            }            
            else
            {
                if (TerminalStatus.InStatus(22))
                    TerminalStatus.ClearStatus(22);

                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new LorraRel_PaymentAccept(Application, false);
            }
        }

        #endregion
    }
}
