/*
 * Code-behind for a payment form that collects a contact phone, BIK, account number, contract
 * number, surname, name, patronymic and two amounts. Validate checks every field and writes
 * messages into the matching error labels. InitField then packs the text fields into one key=value
 * string in AccountNumber and parses both amounts. FillFields reads that same string back when a
 * saved payment is edited or duplicated. The two amount boxes are linked: editing either one
 * recalculates the other through the base class, with the commission shown in commissionLabel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ClientServer;
using pelranix;
using WinClient.Core;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.UI.Helpers;


namespace WinClient.UI.PaymentWindows
{
  /// <summary>
  /// Оплата услуги Перевод на карту кредитной организации
  /// </summary>
  public partial class Bank3 : PaymentPage
  {
    public Bank3(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
      : base(providerItem, pageType, payment)
    {
      InitializeComponent();

      // The masks must be set before FillFields runs, because FillFields fits stored values into
      // these same default templates.
      phoneNumber.TemplateText = PaymentHelper.DefaultPhone;
      bicBank.TemplateText = PaymentHelper.DefaultBicBank;
      accountNumber.TemplateText = PaymentHelper.DefaultAcountNumber;
      
      // Edit mode takes its values from the base class's EditedPayment, while Duplicate uses the
      // payment argument. In Pay mode the fields start empty.
      if (PageType == PageType.Edit)  
        FillFields(EditedPayment);

      if (PageType == PageType.Duplicate)
        FillFields(payment);

      InicNavigationPanel(navigationPanel);
      InicCommissionImage(commissionImage);
      InicCheckImage(chkImage, chkResultImage);
      InicAddToTopImage(addTopImage);
      InicPreviewImage(previewImage);
    }

    /// <summary>
    /// Clears every error label first, then checks all fields without stopping early, so each
    /// invalid field shows its own message in one pass.
    /// </summary>
    protected override bool Validate()
    {
      bool isValid = true;
      phoneNumberError.Content = string.Empty;
      bicBankError.Content = string.Empty;
      accountNumberError.Content = string.Empty;
      contractNumberError.Content = string.Empty;
      paymentFromClientError.Content = string.Empty;
      paymentToAmountError.Content = string.Empty;
      surnameError.Content = string.Empty;
      nameError.Content = string.Empty;
      patronymicError.Content = string.Empty;
      globalError.Content = string.Empty;

      // Any '*' left in a masked field means the template was not fully filled in. The same test
      // is used for BIK and account number.
      if (phoneNumber.Text.IndexOf('*') != -1)
      {
        isValid = false;
        phoneNumberError.Content = "Введите номер телефона";
      }

      if (bicBank.Text.IndexOf('*') != -1)
      {
        isValid = false;
        bicBankError.Content = "Введите БИК банка";
      }

      if(accountNumber.Text.IndexOf('*') != -1)
      {
        isValid = false;
          accountNumberError.Content = "Введите номер счета";
      }

      if(contractNumber.Text == string.Empty)
      {
        isValid = false;
        contractNumberError.Content = "Введите номер договора";
      }

      decimal paymentFrom = 0;
      decimal paymentTo = 0;
      bool fromValid = false;
      bool toValid = false;
      if(string.IsNullOrEmpty(paymentFromClient.Text))
      {
          isValid = false;
          paymentFromClientError.Content = "Введите значение";
      }
      else
      {
        // fromValid is true only when the text parses and is not negative. Sums outside the
        // provider's min/max still leave it true, so the commission check below can also run for
        // them.
        fromValid = DecimalParser.TryParse(paymentFromClient.Text, out paymentFrom);
        if(!fromValid)
        {
            paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
            isValid = false;
        }
        else if (paymentFrom < 0)
        {
            paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
            isValid = false;
            fromValid = false;
        }
        else if (paymentFrom > (decimal)ProviderItem.MaxPaymentSumm)
        {
            paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
            isValid = false;
        }
        else if (paymentFrom < (decimal)ProviderItem.MinPaymentSumm)
        {
          paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
          isValid = false;
        }
      }

      if (string.IsNullOrEmpty(paymentToAmount.Text))
      {
          isValid = false;
          paymentToAmountError.Content = "Введите значение";
      }
      else
      {
        toValid = DecimalParser.TryParse(paymentToAmount.Text, out paymentTo);
        if(!toValid)
        {
            paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
            isValid = false;
        }
        else if (paymentTo < 0)
        {
            paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
            isValid = false;
            toValid = false;
        }
        else if (paymentTo > (decimal)ProviderItem.MaxPaymentSumm)
        {
            paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
            isValid = false;
        }
        else if (paymentTo < (decimal)ProviderItem.MinPaymentSumm)
        {
          paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
          isValid = false;
        }
      }

      // The gap between the two amounts is the commission. For example, 1000 from the client and
      // 990 to the account gives 10, which is below 15 and raises globalError. 1000 and 985 gives
      // exactly 15, which passes.
      const int minCommission = 15;
      if(fromValid)
      {
        if(toValid)
        {
          if(paymentFrom - paymentTo < minCommission)
          {
            globalError.Content = string.Format("Комиссия на банковский провайдер должна быть не менее {0} руб.", minCommission);
            isValid = false;
          }
        }
      }
      
      if(surname.Text == string.Empty)
      {
        isValid = false;
          surnameError.Content = "Введите фамилию";
      }

      if(name.Text == string.Empty)
      {
        isValid = false;
          nameError.Content = "Введите имя";
      }

      if(patronymic.Text == string.Empty)
      {
        isValid = false;
        patronymicError.Content = "Введите отчество";
      }

      return isValid;
    }

    /// <summary>
    /// Lets the base class put its own messages into the same label that the commission check uses.
    /// </summary>
    protected override string GlobalError
    {
      set
      {
        globalError.Content = value;
      }
    }

    /// <summary>
    /// Typing the amount paid by the client recalculates the commission shown in commissionLabel.
    /// </summary>
    private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
    {
      CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
    }

    protected override void InitField()
    {
      // Dashes and spaces from the phone mask are stripped, so only the remaining characters are
      // stored.
      string phone = phoneNumber.Text.Replace("-", "").Replace(" ", "");

      // The key names written here (BIK, account, number, surname, firstname, secondname,
      // phonenumber) must match the keys that FillFields reads back.
      AccountNumber = string.Format("BIK={0};account={1};number={2};surname={3};firstname={4};secondname={5};phonenumber={6};",
        bicBank.Text,
        accountNumber.Text,
        contractNumber.Text,
        surname.Text,
        name.Text,
        patronymic.Text,
        phone);

      // This uses Parse rather than TryParse, so both amount boxes must already hold parseable
      // text.
      AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
      AmountTo = DecimalParser.Parse(paymentToAmount.Text);
    }


    /// <summary>
    /// Parses the stored AccountNumber string by key and fills only the fields whose value is
    /// present and non-empty. Missing keys leave those fields at their mask or default.
    /// </summary>
    private void FillFields(PaymentDto payment)
    {
      var parser = new StringParser(payment.AccountNumber);
      string value = parser.GetParamValue("BIK");
      if (!string.IsNullOrEmpty(value))
        bicBank.Text = value.FillTemplate(PaymentHelper.DefaultBicBank);

      value = parser.GetParamValue("account");
      if (!string.IsNullOrEmpty(value))
        accountNumber.Text = value.FillTemplate(PaymentHelper.DefaultAcountNumber);

      value = parser.GetParamValue("number");
      if (!string.IsNullOrEmpty(value))
        contractNumber.Text = value;

      value = parser.GetParamValue("surname");
      if (!string.IsNullOrEmpty(value))
        surname.Text = value;

      value = parser.GetParamValue("firstname");
      if (!string.IsNullOrEmpty(value))
        name.Text = value;

      value = parser.GetParamValue("secondname");
      if (!string.IsNullOrEmpty(value))
        patronymic.Text = value;

      value = parser.GetParamValue("phonenumber");
      if (!string.IsNullOrEmpty(value))
      {
        // Parentheses are removed before the phone value is fitted back into the phone template.
        value = value.Replace("(", "").Replace(")", "");
        phoneNumber.Text = value.FillTemplate(PaymentHelper.DefaultPhone);
      }

      // Amounts are always copied back, even when none of the keyed fields were found.
      paymentFromClient.Text = payment.AmountFrom.ToString();
      paymentToAmount.Text = payment.AmountTo.ToString();
    }

    /// <summary>
    /// Editing the amount to be credited recalculates the amount the client must pay, the reverse
    /// direction of paymentFromClient_TextChanged.
    /// </summary>
    private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
    {
      CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
    }


    /// <summary>
    /// Returns field labels paired with the displayed text as it appears on screen, masks included,
    /// so the phone keeps its dashes and spaces. The amounts are not part of this dictionary.
    /// </summary>
    public override IDictionary<string, string> GetReadableValues()
    {
      var readableValues = new Dictionary<string, string>()
        {
          {"Контактный телефон", phoneNumber.Text},
          {"БИК банка", bicBank.Text},
          {"Номер счета", accountNumber.Text},
          {"Номер договора", contractNumber.Text},
          {"Фамилия", surname.Text},
          {"Имя", name.Text},
          {"Отчество", patronymic.Text},
        };

      return readableValues;
    }
  }
}
