/*
 * Final step of the Dating banner flow. On entry it records the inserted money as one or two
 * signed payments, prints a receipt when a printer exists, and then offers the instruction page or
 * a return to the stored index page. If the amount reaches the provider's minimum, the minimum
 * goes to the dating service and any excess goes to the user's phone as change; an amount below
 * the minimum goes entirely to the phone. All inputs come from DatingGlobalValues, which the
 * earlier Dating pages fill in.
 */
using System;
using ClientServer;
using Pages.Banner;
using Pages.Banner.Dating;
using Pages.Banner.Dating.Helpers;
using pelranix;

namespace Integrator.States.Dating
{
  public class Dating_Confirm : BasePageType<ConfirmPage>, IAutoRefresh
  {
    public Dating_Confirm(App app)
      : base(app)
    {
      Page = new ConfirmPage();
      Page.onControlButtonClick += Page_onControlButtonClick;
      DatingGlobalValues.City = app.clientsettings.City;
    }
    void Page_onControlButtonClick(ControlButton obj)
    {
      // Only the rate button opens the instruction page; every other button acts like a timeout
      // and leaves through Handle.
      switch (obj)
      {
        case ControlButton.rate:
          Application.CurrentPageType = new Dating_Instruction(Application);
          break;
        default:
          Handle();
          break;
      }
    }

    public override void Inicialize()
    {
      // With nothing inserted, no payment, receipt or counter change happens.
      if (DatingGlobalValues.AmountFrom != 0)
      {
        TerminalData.Data.Increment();
        
        string serviceID;
        // The phone's operator is recognized to decide which service receives the change; an
        // unrecognized number falls back to service id "1".
        if (!Application.RecognizeNumber(DatingGlobalValues.Phone, out serviceID))
        {
          serviceID = "1";
        }
        SafePayment p, p1, p2;
        // Example with MinPaymentSumm 100: inserting 150 gives 100 to the dating service on
        // FullNumber and 50 to the phone marked "Сдача."; inserting 80 sends all 80 to the phone;
        // inserting exactly 100 sends all 100 to the dating service.
        if (DatingGlobalValues.AmountFrom > DatingGlobalValues.DatingProvider.MinPaymentSumm)

        {
          p = new SafePayment(TerminalData.Data.Last_transaction, DatingGlobalValues.ServiceID, DatingGlobalValues.FullNumber, DatingGlobalValues.DatingProvider.MinPaymentSumm,
          DatingGlobalValues.DatingProvider.MinPaymentSumm, TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "1", "");
          // The "sign" placeholder passed to the constructor is replaced by a signature computed
          // from the login, password hash, terminal id and the payment, so it is taken after every
          // other field is set.
          p.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), p);
          // A failed insert is only written to the programmer log; the flow continues and the
          // receipt is still printed.
          if (PaymentBase.Add_Payment(p))
          {
            Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", p.TransactionNumber, p.ReceiptNumber, p.AmountFrom, p.AmountTo, p.ServiceID, p.AccountNumber));
          }
          else
          {
            Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", p.TransactionNumber, p.ReceiptNumber, p.AmountFrom, p.ServiceID, p.AccountNumber));
          }
          // Increment runs between the two payments, so the change payment is built from
          // Last_transaction and Last_receipt as they stand after the call.
          TerminalData.Data.Increment();
          p = new SafePayment(TerminalData.Data.Last_transaction, serviceID, DatingGlobalValues.Phone, DatingGlobalValues.AmountFrom - DatingGlobalValues.DatingProvider.MinPaymentSumm,
             DatingGlobalValues.AmountFrom - DatingGlobalValues.DatingProvider.MinPaymentSumm, TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "1",
             "Сдача.");
          p.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), p);
          if (PaymentBase.Add_Payment(p))
          {
            Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", p.TransactionNumber, p.ReceiptNumber, p.AmountFrom, p.AmountTo, p.ServiceID, p.AccountNumber));
          }
          else
          {
            Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", p.TransactionNumber, p.ReceiptNumber, p.AmountFrom, p.ServiceID, p.AccountNumber));
          }
        }
        else
          if (DatingGlobalValues.AmountFrom < DatingGlobalValues.DatingProvider.MinPaymentSumm)
          {
            p1 = new SafePayment(TerminalData.Data.Last_transaction, serviceID, DatingGlobalValues.Phone, DatingGlobalValues.AmountFrom,
             DatingGlobalValues.AmountFrom, TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "1",
             "Сдача.");
            p1.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), p1);
            if (PaymentBase.Add_Payment(p1))
            {
              Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.AmountTo, p1.ServiceID, p1.AccountNumber));
            }
            else
            {
              Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.ServiceID, p1.AccountNumber));
            }

          }
          else
          {
            p2 = new SafePayment(TerminalData.Data.Last_transaction, DatingGlobalValues.ServiceID, DatingGlobalValues.FullNumber, DatingGlobalValues.AmountFrom,
          DatingGlobalValues.AmountFrom, TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "1",
          "");
            p2.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), p2);
            if (PaymentBase.Add_Payment(p2))
            {
              Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", p2.TransactionNumber, p2.ReceiptNumber, p2.AmountFrom, p2.AmountTo, p2.ServiceID, p2.AccountNumber));
            }
            else
            {
              Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", p2.TransactionNumber, p2.ReceiptNumber, p2.AmountFrom, p2.ServiceID, p2.AccountNumber));
            }

          }


        string s;

        // Without a printer the payments are still stored but no receipt is printed. The receipt
        // shows the whole inserted amount against FullNumber, even when part of it went to the
        // phone.
        if (Application.PrinterForMainForm != null)
        {
          s = ChecksAndText.GetCheckText(TerminalData.Data.Last_transaction.ToString(), TerminalData.Data.Last_receipt.ToString(), DateTime.Now,
                        DatingGlobalValues.AmountFrom, DatingGlobalValues.AmountFrom, DatingGlobalValues.FullNumber, PersonData.Data.Terminal_id.ToString(),
                        "Оплата сервиса 'Знакомься тут!'", Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                        Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"],
                       Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, Country.Russia, Application.clientsettings.PrintEmptyLine,
                       Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem));

          Application.AsyncPrint(s);
        }

        // The counters are advanced once more after the receipt text is formed.
        TerminalData.Data.Increment();

      }

    }

    /// <summary>
    /// This is shorter than the 90 used on the other Dating pages, so this page returns to the
    /// index sooner.
    /// </summary>
    public int TimeOnPage
    {
      get { return 15; }
    }

    /// <summary>
    /// Goes back to the index page of the theme the flow started from; a stored page of any other
    /// type, or none, leaves the user on this page.
    /// </summary>
    public void Handle()
    {
      if (DatingGlobalValues.PaymentSystemIndexPage != null)
      {
        if (DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
        {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
        if (DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
        {
          Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
      }
    }

    public bool MayBeRefresh
    {
      get { return true; }
    }
  }
}
