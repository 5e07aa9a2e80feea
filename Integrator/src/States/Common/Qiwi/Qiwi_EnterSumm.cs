/*
 * Handles the amount-entry step. A pay click counts only when Application.PayButtonClick allows
 * it; an allowed click runs Handle, which routes on the inserted sum. A zero sum logs a failure,
 * increments ZeroCountPayments and returns to the current theme's index page. A positive sum
 * clears terminal status 22 if it is set, resets the zero counter and opens the provider selection
 * page.
 */
using System;
using Pages.CommonPages.Qiwi;
using pelranix;

namespace Integrator.States.Common.Qiwi
{
    public class Qiwi_EnterSumm : BaseEnterSummPage<EnterSumm>
    {
        public Qiwi_EnterSumm(App app) : base(app)
        {
           Page.onPayButtonClick += Page_onPayButtonClick;
        }

        void Page_onPayButtonClick()
        {
            try
            {
                // A refused click throws only to skip Handle; the empty catch swallows it, and any
                // exception from Handle as well, so the page stays as it is.
                if (!Application.PayButtonClick())
                {
                    throw new Exception("Нельзя защитывать клик!");
                }
                Handle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The commission button does nothing on this page.
        /// </summary>
        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж завершился неудачей!");
                Application.ZeroCountPayments++;

                // This branch has no return, so the Regional check below still runs; it cannot
                // match the same theme.
                if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }

            }
            else
            {
                if (TerminalStatus.InStatus(22))
                {
                    TerminalStatus.ClearStatus(22);
                }
                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new Qiwi_SelectProvider(Application);
            }
        }
    }
}
