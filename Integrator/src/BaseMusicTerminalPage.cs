/*
 * Takes cash for a music terminal service and turns the inserted money into one signed payment for
 * the provider remembered from the previous screen. Inicialize subscribes HandleCall to the escrow
 * event. DownloadComplete switches the validator on, and BeforeNavigateOnNextPage switches it off.
 * Each escrowed amount is added to PaymentSumm under a lock and shown on the page through its
 * dispatcher. AddPaymentToDB writes the payment when the page raises AddPayment, when the menu
 * button is pressed, or on the timeout if the page allows leaving.
 */
using System;
using System.Threading;

namespace Integrator
{
    /// <summary>
    /// Оплата музыкального терминала
    /// </summary>
    public abstract class BaseMusicTerminalPage<T> : BasePageType<T> , Integrator.IAutoRefresh , Integrator.IEnterMoney
        where T : System.Windows.Controls.Page , Pages.IEnterSummMusicTerminalPage , new()
    {

        /// <summary>
        /// 5 * 60 gives 300.
        /// </summary>
        protected readonly int MAX_PAGE_TIME = 5 * 60;

        /// <summary>
        /// Screen opened after the payment is saved from the menu button or the timeout.
        /// </summary>
        protected abstract IBasePageType IndexPage { get; }

        /// <summary>
        /// Read from Application.LastItem in the constructor; an item of another type makes that
        /// cast throw.
        /// </summary>
        protected pelranix.ProviderItem SelectedProvider { get; set; }

        protected BaseMusicTerminalPage(Integrator.App app)
            : base(app)
        {
            // The page is created in the constructor, so AddPayment is wired before any money is
            // handled.
            Page = new T();
            ((Pages.IEnterSummMusicTerminalPage)Page).AddPayment += new System.Action(Page_AddPayment);
            this.SelectedProvider = (pelranix.ProviderItem)this.Application.LastItem;
        }

        void Page_AddPayment()
        {
            //добавляем платеж в бд
            this.AddPaymentToDB();

        }


        /// <summary>
        /// Guards the read-and-update of PaymentSumm shared by HandleCall and AddPaymentToDB.
        /// </summary>
        private readonly object paymentLock = new object();

        /// <summary>
        /// Running total of inserted money, kept as an int.
        /// </summary>
        protected int PaymentSumm { get; set; }

        public override void Inicialize()
        {
            //будем производить обработку входных денег
            this.Application.onEscrow += this.HandleCall;
        }

        public override void DownloadComplete()
        {
            //запускаем платочник
            this.Application.ActivateValidator();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Thrown before the try, so a refused click reaches the caller instead of being
            // swallowed.
            if (!this.Application.PayButtonClick()) throw new Exception("Нельзя защитывать клик!");

            try
            {
                base.nPage_onNavigationButtonClick(obj);

                // Only the VELRELIN menu button is acted on here; other buttons are left to the
                // base handler.
                if (obj is UI.VELRELINNavigationButton)
                {
                    if (obj is UI.VELRELINNavigationButton_Menu)
                    {
                        //если деньги введены, то платеж будет создан
                        this.AddPaymentToDB();
                        this.Application.CurrentPageType = this.IndexPage;
                        return;
                    }
                }
            }
            catch
            { }
        }

        public override void BeforeNavigateOnNextPage()
        {
            //выключаем платочник
            this.Application.DesactivateValidator();
        }

        public int TimeOnPage
        {
               // Fixed at 30 for the IAutoRefresh contract, together with Handle and MayBeRefresh.
               get { return 30; }
        }

        public void Handle()
        {
               //если деньги введены, то платеж будет создан
                T page = (T)this.Page;
                
                // The page decides whether leaving is allowed; otherwise the timeout does nothing
                // and the inserted money stays on the page.
                if(page.IsMayBeExit())
                {
                   this.AddPaymentToDB();
                   this.Application.CurrentPageType = this.IndexPage;
                }          
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        /// <summary>
        /// Обработчик. Вызывается при введении денег
        /// </summary>
        /// <param name="value"></param>
        public void HandleCall(int value)
        {
            // The total is copied inside the lock, so the dispatcher callback shows the value from
            // this call. For example, notes of 100 and then 50 show 100 and then 150.
            int summ;
            lock (this.paymentLock)
            {
                this.PaymentSumm += value;
                summ = this.PaymentSumm;
            }

            this.Page.Dispatcher.BeginInvoke((ThreadStart)delegate
            {
                //отобразить сумму
                Pages.IEnterSummMusicTerminalPage p = (Pages.IEnterSummMusicTerminalPage)this.Page;
                p.CurrentSumm = summ;
            });
        }


        /// <summary>
        /// Добавляет платеж в бд
        /// </summary>
        protected virtual void AddPaymentToDB()
        {

            try
            {
                //делаем платеж
                if (this.PaymentSumm != 0)
                {

                    // Increment runs before the payment is built, so the Last_transaction and
                    // Last_receipt values passed below are read after it.
                    pelranix.TerminalData.Data.Increment();

                    decimal customerSum = this.PaymentSumm;
                    // The provider amount equals the customer amount; no commission is taken here.
                    decimal providerSum = customerSum;

                    // No account number is entered on this screen, so a fixed mask is stored and
                    // used in the payment.
                    this.Application.CurrentAccountNumber = "***";

                    ClientServer.SafePayment payment = new ClientServer.SafePayment(
                                                                    pelranix.TerminalData.Data.Last_transaction,
                                                                    this.SelectedProvider.Service_Id,
                                                                    this.Application.CurrentAccountNumber,
                                                                    customerSum,
                                                                    providerSum,
                                                                    pelranix.TerminalData.Data.Last_receipt,
                                                                    System.DateTime.Now,
                                                                    pelranix.TerminalData.Data.Terminal_id,
                                                                    "sign",
                                                                    pelranix.PersonData.Data.Login,
                                                                    "6",
                                                                    "");
                    // The signature is computed over the finished payment object, so it is
                    // assigned after construction. It uses the login, the password hash and the
                    // terminal id.
                    payment.Sign = ClientServer.Security.GetSignForPayment(
                        pelranix.PersonData.Data.Login,
                        pelranix.PersonData.Data.PasswordMD5,
                        pelranix.PersonData.Data.Terminal_id.ToString(),
                        payment
                        );

                    //если addPayment_ok истина, то все нормально, если нет, то что-то пошло не так!
                    if (pelranix.PaymentBase.Add_Payment(payment))
                    {
                        //пишем о новом платеже в лог
                        pelranix.Logs.AddMessageToLog("Принят платеж. Транзакция " + payment.TransactionNumber +
                            ", чек " + payment.ReceiptNumber +
                            ", сумма(без к.) " + payment.AmountFrom +
                            ", сумма(c к.) " + payment.AmountTo +
                            ", id провайдера " + payment.ServiceID +
                            ", номер " + payment.AccountNumber);

                        //обнуляем
                        lock (this.paymentLock)
                        {
                            // Subtracts the saved amount instead of zeroing, so money escrowed
                            // while the payment was being written is kept. With 100 saved and 50
                            // arriving meanwhile, PaymentSumm ends at 50.
                            this.PaymentSumm -= (int)customerSum;
                        }

                    }
                    else
                    {
                        // On refusal PaymentSumm is left unchanged, so a later call tries again
                        // with the full amount.
                        pelranix.Logs.AddToProgrammerLog("Платеж не добавлен в базу!!!." +
                            " Транзакция " + payment.TransactionNumber +
                            ", чек " + payment.ReceiptNumber +
                            ", сумма " + payment.AmountFrom +
                            ", сервис " + payment.ServiceID +
                            ", номер " + payment.AccountNumber);

                    }
                }

            }
            catch (System.Exception ex)
            {
                // Logs the total that is still pending.
                pelranix.Logs.AddToProgrammerLog("Оплата музыкального терминала: платеж на сумму " + this.PaymentSumm + " не сохранен");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            finally
            {
                // Runs on every path, including a zero sum where no payment is made.
                this.Application.ClearCurrentPayment();
            }
        }

    }
}
