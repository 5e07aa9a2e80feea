/*
 * Wallet top-up sum-entry screen. Once the page has loaded, the account is set to the wallet
 * user's phone number, along with a fixed service id. The pay button triggers Handle only when the
 * application accepts the click. Handle either returns home on a zero sum or opens the
 * payment-acceptance page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientServer;
using Pages.CommonPages.LorraRel;
using pelranix;


namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// Класс страницы ввода суммы для пополнения кошелька
    /// </summary>
    public class LorraRel_EnterSumm2 : BaseEnterSummPage<EnterSumm>
    {
        public LorraRel_EnterSumm2(App app)
            : base(app)
        {
            Page.onPayButtonClick += new Action(Page_onPayButtonClick);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // The account number is the phone number of the current wallet user; it is set after
            // the base load logic has run.
            Application.CurrentAccountNumber = Application.CurrentLorraRelUser.PhoneNumber;
            Application.CurrentServiceId = "5999";
        }

        void Page_onPayButtonClick()
        {
            try
            {
                // A rejected click throws, and the empty catch swallows it, so Handle is not
                // reached and the click has no effect.
                if(!Application.PayButtonClick())
                    throw new Exception("Нельзя защитывать клик!");

                Handle();
            }
            catch
            {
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
            // A zero sum is logged, counted in ZeroCountPayments, and the account is cleared
            // before returning to the home page.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments += 1;

                Application.CurrentAccountNumber = string.Empty;
                Application.CurrentPageType = new LorraRel_Home(Application);
            }
            else
            {
                // A non-zero sum clears the NoMoney status, resets the zero counter and opens the
                // acceptance page with true.
                if (TerminalStatus.InStatus((long)SystemStatuses.NoMoney))
                {
                    TerminalStatus.ClearStatus((long)SystemStatuses.NoMoney);
                }

                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new LorraRel_PaymentAccept(Application, true);
            }
        }
    }
}
