/*
 * Amount-entry state for a Home Credit Bank application that keeps its own running total in
 * HCBGlobalValues.AmountFrom. Each escrow event adds the inserted value and splits it on screen
 * into the provider's minimum as a service amount and the rest as a mobile amount. The control
 * button then either returns to the stored payment-system index on a zero sum or moves to
 * confirmation. Inicialize replaces the base setup, so none of the base page filling or blacklist
 * check runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using Pages.Banner.HomeCreditBank;
using Pages.Banner.HomeCreditBank.Helpers;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_EnterSumm : BaseEnterSummPage<EnterSummPage>
    {
        public HCB_EnterSumm(App app)
            : base(app)
        {
            #region - Создаем страницу -
            // Replaces the page the base constructor created, so the click handler is attached to
            // the instance actually in use.
            this.Page = new EnterSummPage();
            this.Page.onControlButtonClick += Page_onControlButtonClick;
            #endregion
        }

        public override void Inicialize()
        {
            // Resets the running total each time the state is initialized; escrow events are then
            // added to it in HandleCall.
            HCBGlobalValues.AmountFrom = 0;
            PlaySound("EnterSum.wav");
            Application.onEscrow += HandleCall;
        }

        void Page_onControlButtonClick(Pages.Banner.HomeCreditBank.Helpers.ControlButton obj)
        {
            // A zero sum logs the failure, raises the zero-payment counter and leaves through
            // Handle; a paid sum clears the SadKit status if set and resets the counter before
            // confirmation.
            if (Application.CurrentPaymentSum == 0)
            {
                pelranix.Logs.AddMessageToLog("Платеж 'Заявка в Хоум Кредит банк' завершился неудачей( сумма платежа = 0 ).");
                Application.ZeroCountPayments++;
                Handle();
                return;
            }
            else
            {
                if (pelranix.TerminalStatus.InStatus(pelranix.Params.SadKit))
                {
                    pelranix.TerminalStatus.ClearStatus(pelranix.Params.SadKit);
                }
                Application.ZeroCountPayments = 0;
                Application.CurrentPageType = new HCB_Confirm(Application);
            }
        }
        protected override void esPage_onCommissionButtonClick()
        {
        }

        /// <summary>
        /// Navigates back to whichever index type was stored; if none was stored or it is neither
        /// type, no navigation happens.
        /// </summary>
        public override void Handle()
        {
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is Integrator.VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (HCBGlobalValues.PaymentSystemIndexPage is Integrator.Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        /// <summary>
        /// Does not call the base, so Application.CurrentPaymentSum is not read and LastMoney is
        /// not updated. Example with a minimum of 100: a total of 250 shows service 100 and mobile
        /// 150; a total of 80 or exactly 100 shows only the service sum.
        /// </summary>
        public override void HandleCall(int value)
        {
            HCBGlobalValues.AmountFrom += value;

            // обработка события изменения номинала от ВСС
            this.Page.Dispatcher.BeginInvoke(
                (Delegate)new System.Threading.ThreadStart(() =>
                {
                    Page.SetAllSumm(HCBGlobalValues.AmountFrom);
                    if (HCBGlobalValues.AmountFrom > HCBGlobalValues.HCBProvider.MinPaymentSumm)
                    {
                        Page.SetServiceSumm(HCBGlobalValues.HCBProvider.MinPaymentSumm);
                        Page.SetMobileSumm(HCBGlobalValues.AmountFrom - HCBGlobalValues.HCBProvider.MinPaymentSumm);
                    }
                    else
                    {
                        Page.SetServiceSumm(HCBGlobalValues.AmountFrom);
                    }
                }));
        }
    }
}
