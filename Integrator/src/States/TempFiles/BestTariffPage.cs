/*
 * Offers the BestTariff service once a payment amount is known. On Yes, the commission for the
 * current sum comes from BestTariffFacade. If it is non-zero, it is deducted from
 * CurrentPaymentSum, recorded as a separate signed SafePayment in PaymentBase, and a receipt is
 * printed in the background after a delay. On Yes or No, Handle opens the payment-accept page of
 * the current theme.
 */
using System;
using Pages.Regional;
using pelranix;
using System.Threading;
namespace Integrator.States.TempFiles
{
    public class BestTariffPage : BasePageType<BestTariff>, IAutoRefresh
    {
        public BestTariffPage(App app) : base(app)
        {
            Page = new BestTariff(Application.CurrentServiceId, Application.UIDataLayerManager.CurrentTheme);
            Page.onNoButtonClick+=Page_onNoButtonClick;
            Page.onYesButtonClick+=Page_onYesButtonClick;           
        }

        protected void Page_onYesButtonClick()
        {
            // A commission of 0 skips the deduction, the payment record and printing; the flow
            // goes straight to Handle.
            int commission = BestTariffFacade.GetSumm(Application.CurrentPaymentSum);
            if (commission != 0)
            {
                Logs.AddMessageToLog("Клиент воспользовался услугой BestTariff");
                // Example: a sum of 500 with a commission of 20 leaves 480 for the main payment,
                // and 20 is recorded as its own payment with both from and to amounts of 20.
                Application.CurrentPaymentSum -= commission;
                // Increment runs before the SafePayment reads Last_transaction and Last_receipt,
                // and again after the payment is stored.
                TerminalData.Data.Increment();
                decimal am = commission;
                decimal amTo = am;
                string addinf = string.Format(@"reg={0};prov={1}", Application.clientsettings.Region, Application.CurrentServiceId);
                string accNumb = Application.CurrentAccountNumber;
                ClientServer.SafePayment sp = new ClientServer.SafePayment(TerminalData.Data.Last_transaction, "4392", accNumb, am, amTo,
                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "2", addinf);
              
                // The signature covers the already built payment object, so it can only be
                // computed after sp is constructed; the result replaces its Sign value.
                sp.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                                                                PersonData.Data.Terminal_id.ToString(), sp);
                // If storing fails, the failure only goes to the programmer log, and the deduction
                // made above remains in CurrentPaymentSum.
                if (pelranix.PaymentBase.Add_Payment(sp))
                    Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", sp.TransactionNumber, sp.ReceiptNumber, sp.AmountFrom, sp.AmountTo, sp.ServiceID, sp.AccountNumber));
                else Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", sp.TransactionNumber, sp.ReceiptNumber, sp.AmountFrom, sp.ServiceID, sp.AccountNumber));
                TerminalData.Data.Increment();
                //############################ Печать

                if (Application.PrinterForMainForm != null)
                {
                    // The receipt is printed only when a printer exists and the facade returns
                    // non-empty tariff text for this service and region.
                    string tariffText = BestTariffFacade.GetTextTariff(Application.CurrentServiceId, Application.clientsettings.Region);
                    if (!String.IsNullOrEmpty(tariffText))
                    {
                        string text = Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;
                        text += "Вы воспользовались информационной услугой BestTariff." + Environment.NewLine;
                        text += String.Format("Стоимость услуги составляет {0} рублей.", commission) + Environment.NewLine;
                        text += tariffText + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;
                        // Delegate.BeginInvoke runs the print on a thread-pool thread, so the
                        // click handler returns and Handle navigates at once.
                        new Action<string>(PrintAsyncWithSleep).BeginInvoke(text, null, null);
                    }
                }
            }

            Handle();
        }

        private void PrintAsyncWithSleep(string text)
        {
            // The 3-second wait happens on the background thread, not on the UI thread.
            Thread.Sleep(TimeSpan.FromSeconds(3));
            Application.AsyncPrint(text);
        }

        protected void Page_onNoButtonClick()
        {            
            Handle();         
        }

        public override void Inicialize()
        {
            
        }
        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            // Only the VELRELIN and Regional themes have an accept page; any other theme leaves this
            // page in place.
            if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
                Application.CurrentPageType = new VELRELIN_PaymentAccept(Application);
            if (Application.UIDataLayerManager.CurrentTheme == Theme.REGIONAL)
                Application.CurrentPageType = new Regional_PaymentAccept(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }	
}
