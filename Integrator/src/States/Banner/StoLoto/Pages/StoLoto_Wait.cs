/*
 * Waits for a lottery ticket purchase to finish, then records the ticket payment and pays any
 * leftover inserted money to the customer's phone as change. The constructor clears the active
 * incomplete payment, starts SendTicket on a background thread, and starts a one-second
 * DispatcherTimer. The thread sets result and then ticketSended, and timer_Tick checks that flag
 * on each tick. When the flag is set, the tick stops the timer, records up to two signed payments,
 * prints their checks, zeroes Application.CurrentPaymentSum and ends the wait. The Cancel button
 * then shows a success or failure message built from result.
 */
namespace Integrator.States.Banner.StoLoto.Pages
{
    using System;
    using System.Windows.Threading;
    using Integrator.States.Banner.StoLoto.StoLoto;
    using global::Pages.Banner.StoLoto;
    using pelranix;
    using RouterService;
    using ClientServer;


    public class StoLoto_Wait : BasePageType<StoLoto_WaitPage>
    {
        /// <summary>
        /// Ticks once per second until the ticket thread reports that it is done.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// The background thread sets this after result, and the timer reads result only after it
        /// sees this flag set to true.
        /// </summary>
        private bool ticketSended;

        /// <summary>
        /// Null when the thread could not be started. Otherwise it holds Success plus the draw and
        /// ticket details used in the Cancel message.
        /// </summary>
        private StoLotoResult result;

        public StoLoto_Wait(App app)
            : base(app)
        {
            Page = new StoLoto_WaitPage();
            Page.onControlButtonClick += new Action<global::Pages.Banner.StoLoto.Helpers.SLControlButton>(Page_onControlButtonClick);

            pelranix.Incomplete.IncompletePaymentWrapper.ClearActivePayment();

            timer = new DispatcherTimer();
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = new TimeSpan(0, 0, 1);

            // SendTicket runs before the timer starts. If starting the thread throws, ticketSended
            // is already true, so the first tick goes straight to recording the change.
            SendTicket(app.WebService);

            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (ticketSended)
            {
                timer.Stop();
                // History is cleared once, on the tick that ends the wait.
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.History = null;
                // restSumm starts as all the inserted money. The ticket price is subtracted only
                // when the ticket succeeded.
                decimal restSumm = Application.CurrentPaymentSum;

                // A failed or missing result records no ticket payment, so the whole inserted sum
                // becomes change below.
                if (result != null && result.Success)
                {

                    // Increment is called before each of the two payments is built, and each
                    // payment takes Last_transaction and Last_receipt as read right after that
                    // call.
                    TerminalData.Data.Increment();
                    // The ticket payment uses the ticket number as its account and SumToPay as
                    // both of its amounts, so the amounts with and without commission are equal.
                    var pmnt = new SafePayment(TerminalData.Data.Last_transaction,
                                    "4540b",
                                    global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.TicketNumber,
                                    global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.SumToPay,
                                    global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.SumToPay,
                                    TerminalData.Data.Last_receipt,
                                    DateTime.Now,
                                    PersonData.Data.Terminal_id,
                                    "sign",
                                    PersonData.Data.Login,
                                    "1",
                                    "");
                    // Sign is set from the login, the password hash, the terminal id and the
                    // finished payment object, so it can only be computed after construction.
                    pmnt.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), pmnt);

                    // A failed insert is only written to the programmer log. The flow still
                    // continues to printing and to the change payment.
                    if (PaymentBase.Add_Payment(pmnt))
                    {
                        Logs.AddMessageToLog(
                            String.Format(
                                "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                pmnt.TransactionNumber, pmnt.ReceiptNumber, pmnt.AmountFrom,
                                pmnt.AmountTo, pmnt.ServiceID, pmnt.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(
                            String.Format(
                                "Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                pmnt.TransactionNumber, pmnt.ReceiptNumber, pmnt.AmountFrom, pmnt.ServiceID, pmnt.AccountNumber));
                    }

                    // Example: with 500 inserted and a SumToPay of 300, restSumm becomes 200 and
                    // goes to the phone. With exactly 300 inserted, restSumm is 0 and no change
                    // payment is made.
                    restSumm -= global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.SumToPay;

                    // The ticket check is printed only when a printer exists and the response
                    // carried check text.
                    if (Application.PrinterForMainForm != null && !string.IsNullOrEmpty(result.CheckText))
                    {
                        Application.AsyncPrint(result.CheckText);
                    }
                }
                // Any money left over, including the full sum after a failed ticket, becomes a
                // payment to the entered phone number.
                if (restSumm > 0)
                {
                    string numberToPay;
                    // When RecognizeNumber cannot map the phone number to a service, the service
                    // id "1" is used.
                    if (!Application.RecognizeNumber(global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PhoneNumber, out numberToPay))
                    {
                        numberToPay = "1";
                    }

                    ProviderItem payment = Application.UIDataLayerManager.GetProviderByServiceId(numberToPay);

                    // The commission is computed for restSumm under the chosen service at the
                    // current time.
                    decimal cms = Application.Commission.Get_Amount_To(
                        restSumm,
                        numberToPay,
                        DateTime.Now, 0M);

                    bool isWhite = false;
                    // If the white-list lookup throws, the phone is treated as not listed.
                    try
                    {
                        isWhite = BlackAndWhiteLists.ExistsInWhiteList(global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PhoneNumber);
                    }
                    catch
                    {
                    }

                    // For a white-listed phone, the amount credited equals restSumm, so no
                    // commission is kept.
                    if (isWhite)
                    {
                        cms = restSumm;
                    }

                    TerminalData.Data.Increment();
                    var pmnt = new SafePayment(
                        TerminalData.Data.Last_transaction, numberToPay, 
                        global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PhoneNumber,
                        restSumm, cms, TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign",
                        PersonData.Data.Login, "1", "Сдача.");
                    pmnt.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), pmnt);

                    if (PaymentBase.Add_Payment(pmnt))
                    {
                        Logs.AddMessageToLog(
                            String.Format(
                                "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                pmnt.TransactionNumber, pmnt.ReceiptNumber, pmnt.AmountFrom,
                                pmnt.AmountTo, pmnt.ServiceID, pmnt.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(
                            String.Format(
                                "Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                pmnt.TransactionNumber, pmnt.ReceiptNumber, pmnt.AmountFrom, pmnt.ServiceID, pmnt.AccountNumber));
                    }

                    // The change check is built from the resolved service's label, five
                    // AgentDetailsDictionary entries, the check layout settings, Country.Russian
                    // and the group id of Application.LastItem.
                    if (Application.PrinterForMainForm != null)
                    {
                        long id = TerminalData.Data.Last_transaction;
                        var cText = ChecksAndText.GetCheckText(
                            id.ToString(), TerminalData.Data.Last_receipt.ToString(),
                            DateTime.Now, restSumm, cms, 
                            global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PhoneNumber,
                            PersonData.Data.Terminal_id.ToString(), payment.Label,
                            Application.AgentDetailsDictionary["Performer"],
                            Application.AgentDetailsDictionary["Performer_TYN"],
                            Application.AgentDetailsDictionary["Owner_Phone"],
                            Application.AgentDetailsDictionary["Address"],
                            Application.AgentDetailsDictionary["AddCheckText"],
                            Application.clientsettings.ShortCheck,
                            Application.clientsettings.LongCheck,
                            Country.Russian,
                            Application.clientsettings.PrintEmptyLine,
                            Application.clientsettings.CurrentInterfaceTheme,
                            Application.UIDataLayerManager.GetItemGroupId(Application.LastItem));
                        cText += Environment.NewLine;
                        Application.AsyncPrint(cText);
                    }
                }

                // CurrentPaymentSum is zeroed after both payment steps, whether or not either
                // insert succeeded.
                Application.CurrentPaymentSum = 0;
                // StopWait runs last, after all recording and printing is done.
                Page.StopWait();
            }
        }

        private void SendTicket(WebServiceWrapper webService)
        {
            try
            {
                // The lambda writes the result and ticketSended fields, which timer_Tick later
                // reads.
                new System.Threading.Thread(() =>
                {

                    // When the inserted money covers SumToPay, the result comes from the parser.
                    // Otherwise the result is marked unsuccessful, and the timer path pays
                    // everything out as change.
                    if (Application.CurrentPaymentSum >= global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.SumToPay)
                    {
                        string response = "";
                        result =
                            new StoLoto.StoLotoResponseParser(response).GetResult();
                    }
                    else
                    {
                        result = new StoLoto.StoLotoResult { Success = false }; 
                    }
                    ticketSended = true;
                    return;
                }).Start();
            }
            catch (Exception)
            {
                // Only a failure to start the thread lands here. Exceptions thrown inside the
                // thread are not caught by this block.
                result = null;
                ticketSended = true;
            }
        }

        public override void Inicialize()
        {

            // The previous page is saved only when nothing is stored yet, so the first entry point
            // stays the return target.
            if (global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage == null)
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        private void Page_onControlButtonClick(global::Pages.Banner.StoLoto.Helpers.SLControlButton obj)
        {
            // Any control button other than Cancel is ignored.
            if (obj == global::Pages.Banner.StoLoto.Helpers.SLControlButton.Cancel)
            {
                string message;
                // The success text appears only for a successful result. A null or failed result
                // shows the message that the money went to the phone.
                if (result != null && result.Success)
                {
                    message = String.Format(
                        "Поздравляем, Вы успешно оформили билет!\r\n\r\nТираж №{0} состоится {1:dd.MM.yyyy HH:mm}. \r\nРезультат Вы можете узнать на сайте www.stoloto.ru.\r\nОбязательно сохраните билет, \r\nбез него Вы не сможете получить выигрыш.\r\n\r\nЕсли по какой-то причине терминал не выдал билет, \r\nобязательно запишите номер {2} \r\nи уникальный ключ {3}",
                        result.DrawID, result.DrawTime, result.TicketNumber, result.TicketID);
                }
                else
                {
                    message = "Не удалось оплатить билет.\r\nВнесенные деньги отправлены на Ваш телефон";
                }
                Application.CurrentPageType = new StoLoto_Message(Application, message);
            }
        }
    }
}
