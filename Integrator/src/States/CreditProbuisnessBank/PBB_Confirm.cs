/*
 * Final step of a credit-application payment flow, which records the payment and prints a receipt
 * from values shared through PBBGlobalValues. The constructor builds the page, stores the client
 * city in those globals and sends every control button to Handle. Inicialize splits AmountFrom
 * against the provider's MinPaymentSumm into one or two SafePayment records, signs each one, adds
 * it to PaymentBase and logs the outcome, then prints a receipt if a printer exists. Handle
 * returns to whichever index page type was saved in PaymentSystemIndexPage.
 */
using System;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_Confirm : BasePageType<Pages.Banner.ProBuisnessBank.ConfirmPage>, IAutoRefresh
  {
    public PBB_Confirm(App app)
      : base(app)
    {
      Page = new Pages.Banner.ProBuisnessBank.ConfirmPage();
      Page.onControlButtonClick += this.Page_onControlButtonClick;
      // City is copied into the shared PBBGlobalValues when the page is built, so later readers of
      // that global see the client setting.
      Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.City = app.clientsettings.City;
    }

    /// <summary>
    /// The button value is not inspected: any control button leaves the page.
    /// </summary>
    private void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
    {
      this.Handle();
    }

    public override void Inicialize()
    {
      // With AmountFrom at zero nothing is recorded or printed. Increment is called before the
      // first SafePayment reads Last_transaction and Last_receipt.
      if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom != 0) {
        //если введенная сумма больше минимальной суммы платежа, то платежей будет два
        //если строго минимальной, то один
        //если меньше минимальной, один
        pelranix.TerminalData.Data.Increment();
        string number;
        // number is passed in the position where sp1 and sp4 pass ServiceID, and it is used by sp2
        // and sp3; if RecognizeNumber fails for Phone it falls back to "1".
        if (!Application.RecognizeNumber(Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.Phone, out number)) {
          number = "1";
        }
        // Example with MinPaymentSumm 100: AmountFrom 250 gives sp1 of 100 to ServiceID and
        // FullNumber plus sp2 of 150 to number and Phone; AmountFrom 60 gives only sp3 of 60 to
        // number and Phone; AmountFrom of exactly 100 gives only sp4 of 100 to ServiceID and
        // FullNumber.
        if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom > Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm) {
          // The first part carries exactly MinPaymentSumm as both AmountFrom and AmountTo, with an
          // empty final text argument.
          ClientServer.SafePayment sp1 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction,
              Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.ServiceID, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.FullNumber,
              Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm,
              pelranix.TerminalData.Data.Last_receipt, DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "");
          // Sign is overwritten with GetSignForPayment, computed from the login, the MD5 password
          // field, the terminal id and the payment object itself.
          sp1.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
              pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(), sp1);
          // A failed Add_Payment is only written to the programmer log; the flow continues and the
          // receipt is still printed.
          if (pelranix.PaymentBase.Add_Payment(sp1)) {
            pelranix.Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                sp1.TransactionNumber, sp1.ReceiptNumber, sp1.AmountFrom, sp1.AmountTo, sp1.ServiceID, sp1.AccountNumber));
          } else {
            pelranix.Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
              sp1.TransactionNumber, sp1.ReceiptNumber, sp1.AmountFrom, sp1.ServiceID, sp1.AccountNumber));
          }
          // Increment is called between the two records, as before the first, so sp2 is built from
          // the counters as they stand after it.
          pelranix.TerminalData.Data.Increment();
          // The remainder AmountFrom minus MinPaymentSumm goes to number and Phone with the text
          // "Сдача."; it is always positive in this branch because AmountFrom exceeds the minimum.
          ClientServer.SafePayment sp2 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, number, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.Phone,
              (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom - Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm),
              (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom - Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm),
              pelranix.TerminalData.Data.Last_receipt, DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "Сдача.");
          sp2.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login, pelranix.PersonData.Data.PasswordMD5,
              pelranix.PersonData.Data.Terminal_id.ToString(), sp2);

          if (pelranix.PaymentBase.Add_Payment(sp2)) {
            pelranix.Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                sp2.TransactionNumber, sp2.ReceiptNumber, sp2.AmountFrom, sp2.AmountTo, sp2.ServiceID, sp2.AccountNumber));
          } else {
            pelranix.Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
              sp2.TransactionNumber, sp2.ReceiptNumber, sp2.AmountFrom, sp2.ServiceID, sp2.AccountNumber));
          }
        } else if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom < Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PBBProvider.MinPaymentSumm) {
          // Below the minimum the whole amount goes as a single record to the number and Phone
          // destination, built the same way as the remainder above.
          ClientServer.SafePayment sp3 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, number, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.Phone,
              Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom,
              pelranix.TerminalData.Data.Last_receipt, DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "Сдача.");
          sp3.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login, pelranix.PersonData.Data.PasswordMD5,
              pelranix.PersonData.Data.Terminal_id.ToString(), sp3);
          if (pelranix.PaymentBase.Add_Payment(sp3)) {
            pelranix.Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                sp3.TransactionNumber, sp3.ReceiptNumber, sp3.AmountFrom, sp3.AmountTo, sp3.ServiceID, sp3.AccountNumber));
          } else {
            pelranix.Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
              sp3.TransactionNumber, sp3.ReceiptNumber, sp3.AmountFrom, sp3.ServiceID, sp3.AccountNumber));
          }
        } else {
          // Reached only when AmountFrom equals MinPaymentSumm: a single record of the full amount
          // to ServiceID and FullNumber.
          ClientServer.SafePayment sp4 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction,
              Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.ServiceID, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.FullNumber,
              Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom,
              pelranix.TerminalData.Data.Last_receipt, DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "");
          sp4.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
              pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(), sp4);
          if (pelranix.PaymentBase.Add_Payment(sp4)) {
            pelranix.Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                sp4.TransactionNumber, sp4.ReceiptNumber, sp4.AmountFrom, sp4.AmountTo, sp4.ServiceID, sp4.AccountNumber));
          } else {
            pelranix.Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
              sp4.TransactionNumber, sp4.ReceiptNumber, sp4.AmountFrom, sp4.ServiceID, sp4.AccountNumber));
          }
        }

        string printtext;
        // The receipt shows the full AmountFrom and FullNumber even when the amount was split, and
        // takes the counters as they stand after the last Increment; without a printer nothing is
        // printed, but the records above are already added.
        if (Application.PrinterForMainForm != null) {
          printtext = pelranix.ChecksAndText.GetCheckText(pelranix.TerminalData.Data.Last_transaction.ToString(), pelranix.TerminalData.Data.Last_receipt.ToString(), DateTime.Now,
            Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom, Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.AmountFrom,
            Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.FullNumber, pelranix.PersonData.Data.Terminal_id.ToString(),
            "Оплата заявки на кредит Пробизнессбанка", Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"], Application.AgentDetailsDictionary["Owner_Phone"],
            Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"], Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, ClientServer.Country.Russia, Application.clientsettings.PrintEmptyLine, Application.clientsettings.CurrentInterfaceTheme,
            Application.UIDataLayerManager.GetItemGroupId(Application.LastItem), "Default", null, "Default", "Default", false, "", false);
          Application.AsyncPrint(printtext);
        }

        pelranix.TerminalData.Data.Increment();
      }
    }
    #region IAutoRefresh Members

    public int TimeOnPage
    {
      get { return 15; }
    }

    /// <summary>
    /// PaymentSystemIndexPage holds a page type instance saved earlier in the flow, and its runtime
    /// type chooses the factory; if it is null or of another type, the current page is left
    /// unchanged.
    /// </summary>
    public void Handle()
    {
      if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage != null) {
        if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index) {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is Regional_Index) {
          Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
      }
    }

    public bool MayBeRefresh
    {
      get { return true; }
    }

    #endregion
  }

}
