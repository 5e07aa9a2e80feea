/*
 * Paid advert page of the VELRELIN theme. Inicialize connects the Add and Exit buttons and
 * subscribes to Application.onEscrow, and each escrow amount is added to Summ and shown on the
 * page through its dispatcher. The bill validator and coin acceptor are switched on when the page
 * finishes loading and off before it is left. Add checks the advert, requires at least 50 rubles,
 * stores the advert, records a payment and returns to the VELRELIN index page; Dispose
 * unsubscribes from onEscrow.
 */
using System;
using pelranix;
using Pages.VELRELIN;
using System.Threading;
using System.Windows.Threading;
using ClientServer;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_AddAdvent : BasePageType<AdventAdd>, IAutoRefresh, IEnterMoney
    {
        /// <summary>
        /// Running total of inserted money; AddToBase sets it back to 0 once the payment has been
        /// handled.
        /// </summary>
        protected int Summ { get; set; }

        public VELRELIN_AddAdvent(App app): base(app) 
        {
            Page = new AdventAdd();
        }

        public override void Inicialize()
        {
            Page.onAddButtonPress += new Action(Page_onAddButtonPress);
            Page.onExitButtonPress += new Action(Page_onExitButtonPress);
            // Removed again in Dispose; while subscribed, every escrow event updates this page.
            Application.onEscrow += HandleCall;
        }

        public override void DownloadComplete()
        {          
            Application.ActivateValidator();
            Application.ActivateCoinAcceptor();
        }

        public override void BeforeNavigateOnNextPage()
        {
            Application.DesactivateValidator();
            Application.DesactivateCoinAcceptor();
        }

        public override void Dispose()
        {
            try
            {
                // Unsubscribes before the base cleanup; an exception from either step is
                // swallowed.
                Application.onEscrow -= HandleCall;
                base.Dispose();
            }
            catch (Exception)
            {}
        }


        protected virtual void Page_onExitButtonPress()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected virtual void Page_onAddButtonPress()
        {
            var ad = new Advert() { Header = Page.HeaderText, Text = Page.BodyText };
            try
            {
                 // CheckValid reports an invalid advert by throwing; its message is shown and
                 // nothing is stored or paid.
                 new AdwertChecker().CheckValid(ad);
            }
            catch(Exception exc)
            {
                Page.SetErrorMsg(exc.Message);
                return;
            }

            // With 40 inserted, the error is shown and Summ stays 40, so the user can insert more
            // and press Add again.
            if (Summ < 50)
            {
                Page.SetErrorMsg("Внесите не менее 50 рублей!");
                return;
            }
            // A failure while storing the advert or the payment is logged and shown, and the page
            // stays open so the paid sum is not lost.
            try
            {
                AdvertWrapper.ChangeAdvert(ad);
                // The advert is stored before the payment; if AddToBase throws, the advert has
                // already been changed.
                AddToBase();
                Logs.AddMessageToLog("Добавлено объявление: " + ad.Header + "->" + ad.Text);
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Ошибка добавления объявления: " + exc);
                Page.SetErrorMsg(exc.Message);
                return;
            }
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        private void AddToBase()
        {
            try
            {
                // With a zero sum no transaction is recorded, but Summ and CurrentPaymentSum are
                // still set to 0.
                if (Summ != 0)
                {
                    // Called before the payment is built, which reads Last_transaction and
                    // Last_receipt from TerminalData.Data.
                    TerminalData.Data.Increment();
                    decimal f_amount = Summ;
                    // t_amount is half the inserted sum: 100 inserted gives f_amount 100 and
                    // t_amount 50.00.
                    decimal t_amount = Summ * 0.50M;

                    string number = "***";//не используется

                    var payment = new SafePayment(TerminalData.Data.Last_transaction, "1005",
                        number, f_amount, t_amount, TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign", PersonData.Data.Login,
                        "2", "");
                    // The signature is computed over the built payment and replaces the value
                    // passed to the constructor.
                    payment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), payment);

                    // A false return is only logged; Summ is still reset and the caller still goes
                    // on to the index page.
                    if (PaymentBase.Add_Payment(payment))
                    {

                        Logs.AddMessageToLog(string.Format(
                            "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo,
                            payment.ServiceID, payment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format(
                            "Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                            payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom,
                            payment.ServiceID, payment.AccountNumber));
                    }
                }
                // Skipped if signing or adding throws, in which case Summ keeps its value while
                // finally still sets CurrentPaymentSum to 0.
                Summ = 0;
            }
            finally
            {
                Application.CurrentPaymentSum = 0;
            }            
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 20; }
        }

        public void Handle()
        {
            // Handle sets CurrentPaymentSum to 0 but leaves Summ unchanged before going to the
            // index page.
            Application.CurrentPaymentSum = 0;
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        public bool MayBeRefresh
        {
            // Auto-refresh is allowed only while the page reports IsFree.
            get { return Page.IsFree; }
        }

        #endregion

        public void HandleCall(int value)
        {
            Summ += value;
            // The page update is queued on its dispatcher without blocking the caller; the lambda
            // reads Summ when it runs, so it shows the total at that moment.
            Page.Dispatcher.BeginInvoke(new ThreadStart(() => Page.SetSumm(Summ)));
        }
    }
}
