/*
 * Sum-entry page for the Dating banner flow. Inicialize resets the accumulated amount in
 * DatingGlobalValues and subscribes HandleCall to the application's escrow event, so each inserted
 * value adds to the running total and refreshes the page. Any control button other than the offer
 * link ends entry. A zero sum counts a zero payment and returns to the origin index page;
 * otherwise the zero counter resets and the Confirm page opens.
 */
using System;
using UI;
using Pages;
using System.Windows.Controls;
using pelranix;
using System.Threading;
using Pages.Banner.Dating.Helpers;
using Integrator.States.Dating;
using Pages.Banner.Dating;

namespace Integrator.States.Dating
{
    public class Dating_EnterSumm : BaseEnterSummPage<EnterSummPage>
    {
        public Dating_EnterSumm(App app)
            : base(app)
        {
            Page = new Pages.Banner.Dating.EnterSummPage();
            Page.onControlButtonClick += new Action<Pages.Banner.Dating.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        public override void Inicialize()
        {
            DatingGlobalValues.AmountFrom = 0;
            PlaySound("EnterSum.wav");
            Application.onEscrow += HandleCall;
        }

        void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
        {
            if (obj == Pages.Banner.Dating.Helpers.ControlButton.OfferLink)
            {
                Application.CurrentPageType = new Dating_Instruction(Application);
                return;
            }
            ProcessPayment();
        }

        void ProcessPayment()
        {
            // A zero sum increments Application.ZeroCountPayments. Any non-zero sum resets it to 0
            // and clears terminal status 22 if that status is set.
            if (Application.CurrentPaymentSum == 0)
            {
                Logs.AddMessageToLog("Платеж 'Знакомься тут' завершился неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments += 1;
                Handle();
            }
            else
            {
                if (TerminalStatus.InStatus(22))
                {
                    TerminalStatus.ClearStatus(22);
                }
                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new Dating_Confirm(Application);
            }
        }

        protected override void esPage_onCommissionButtonClick()
        {
        }

        public override void Handle()
        {
            // Only VELRELIN_Index and Regional_Index origins lead anywhere; a null or other origin
            // leaves the current page in place.
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage != null)
            {
                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }


        /// <summary>
        /// The total is raised on the calling thread, and the page updates are queued to the page's
        /// dispatcher. Example with MinPaymentSumm 100: after 150 in total, the service amount
        /// shows 100 and the mobile amount shows 50. After 80, the service amount shows 80 and no
        /// mobile amount is set. A total exactly equal to the minimum takes the else branch.
        /// </summary>
        public override void HandleCall(int value)
        {
            DatingGlobalValues.AmountFrom += value;
            Page.Dispatcher.BeginInvoke(new ThreadStart(() => {
                Page.SetAllSumm(DatingGlobalValues.AmountFrom);
                if (DatingGlobalValues.AmountFrom > (decimal)DatingGlobalValues.DatingProvider.MinPaymentSumm)
                {
                    Page.SetServiceSumm((decimal)DatingGlobalValues.DatingProvider.MinPaymentSumm);
                    Page.SetMobileSumm(DatingGlobalValues.AmountFrom - (decimal)DatingGlobalValues.DatingProvider.MinPaymentSumm);
                }
                else
                {
                    Page.SetServiceSumm(DatingGlobalValues.AmountFrom);
                }
            }));


        }
    }
}
