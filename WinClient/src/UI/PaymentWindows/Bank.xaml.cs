/*
 * A WPF payment page for a bank-transfer provider that collects a contact phone, BIC, account
 * number, contract number, full name and two amounts. The constructor sets input templates and,
 * for Edit or Duplicate pages, fills the fields by parsing an existing payment's AccountNumber
 * string before wiring up the base page's navigation and images. Validate writes messages into
 * per-field error labels and returns a single verdict. InitField packs the fields back into the
 * same "key=value;" format that FillFields reads, so the two must keep matching key names.
 * Text-change handlers on the two amount boxes hand off to base-class calculations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientServer;
using WinClient.Core;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using pelranix;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Логика взаимодействия для Bank.xaml
    /// </summary>
    public partial class Bank : PaymentPage
    {
        #region Constructors

        public Bank(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            // Templates are assigned before FillFields runs, and FillFields formats stored values
            // with these same default templates.
            phoneNumber.TemplateText = PaymentHelper.DefaultPhone;
            bicBank.TemplateText = PaymentHelper.DefaultBicBank;
            accountNumber.TemplateText = PaymentHelper.DefaultAcountNumber;

            // редактирование существующего платежа
            if (PageType == PageType.Edit)
            {
                // Edit mode reads the payment held by the base page, while Duplicate mode reads
                // the constructor argument, so a Duplicate page needs a non-null payment for
                // FillFields to read its AccountNumber.
                FillFields(EditedPayment);
            }

            // дублирование шаблона
            if (PageType == PageType.Duplicate)
            {
                FillFields(payment);
            }

            InicNavigationPanel(navigationPanel);
            InicCommissionImage(commissionImage);
            InicCheckImage(chkImage, chkResultImage);
            InicAddToTopImage(addTopImage);
            InicPreviewImage(previewImage);
        }

        #endregion Constructors

        #region Overriden methods

        protected override bool Validate()
        {
            // Every check runs and only clears this flag, so the user sees all errors at once
            // rather than just the first.
            var isValid = true;
            // Labels are reset first so messages from an earlier validation do not linger on
            // fields that are now correct.
            phoneNumberError.Content = string.Empty;
            bicBankError.Content = string.Empty;
            accountNumberError.Content = string.Empty;
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;
            surnameError.Content = string.Empty;
            nameError.Content = string.Empty;
            patronymicError.Content = string.Empty;
            globalError.Content = string.Empty;

            // Any '*' left in the templated text fails the check, whichever position it is in.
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

            if (accountNumber.Text.IndexOf('*') != -1)
            {
                isValid = false;
                accountNumberError.Content = "Введите номер счета";
            }

            var amountFrom = 0m;
            var amountTo = 0m;
            var isFromValid = false;
            var isToValid = false;

            if (string.IsNullOrEmpty(paymentFromClient.Text))
            {
                isValid = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                // The checks run in order (parse, negative, maximum, minimum), and only the first
                // one that fails sets a message.
                isFromValid = DecimalParser.TryParse(paymentFromClient.Text, out amountFrom);

                if (!isFromValid)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (amountFrom < 0)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;

                    // A negative amount clears isFromValid, which skips the commission check;
                    // amounts failing only the max or min limits keep it set, so the commission
                    // check still runs for them.
                    isFromValid = false;
                }
                else if (amountFrom > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amountFrom < (decimal)ProviderItem.MinPaymentSumm)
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
                isToValid = DecimalParser.TryParse(paymentToAmount.Text, out amountTo);

                if (!isToValid)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (amountTo < 0)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;

                    isToValid = false;
                }
                else if (amountTo > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amountTo < (decimal)ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }

            // The source amount must exceed the destination amount by at least this much: from
            // 1000 and to 990 differ by 10 and fail, while from 1000 and to 985 differ by exactly
            // 15 and pass.
            var minCommission = 15;

            if (isFromValid)
            {
                // Applies only when both amounts parsed and were not negative.
                if (isToValid && amountFrom - amountTo < minCommission)
                {
                    globalError.Content = "Комиссия на банковский провайдер должна быть не менее " + minCommission + " руб.";
                    isValid = false;
                }
            }

            // контрактный номер может быть любой - нигде не проверяется на соответствие

            if (surname.Text == string.Empty)
            {
                isValid = false;
                surnameError.Content = "Введите фамилию";
            }

            // Name parts are compared with the empty string exactly, so text made only of spaces
            // passes.
            if (name.Text == string.Empty)
            {
                isValid = false;
                nameError.Content = "Введите имя";
            }

            if (patronymic.Text == string.Empty)
            {
                isValid = false;
                patronymicError.Content = "Введите отчество";
            }

            return isValid;
        }

        /// <summary>
        /// Lets the base page show its own messages in the same label that Validate uses for the
        /// commission error.
        /// </summary>
        protected override string GlobalError { set { globalError.Content = value; } }

        #endregion Overriden methods

        #region Events handlers
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the amount the client pays recomputes the commission shown in
            // commissionLabel.
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);        
        }

        #endregion Events handlers

        #region Protected methods

        protected override void InitField()
        {
            // Dashes, spaces and parentheses are removed so the phone is stored as plain
            // characters; FillFields reapplies the template when reading it back.
            var tempPhoneNumber = phoneNumber.Text.Replace("-", string.Empty).Replace(" ", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty);

            // Key names here must match those FillFields looks up: BIK, account, number, surname,
            // firstname, secondname and phonenumber. Each value is inserted as typed.
            AccountNumber = string.Format("BIK={0};account={1};number={2};surname={3};firstname={4};secondname={5};phonenumber={6};",
                bicBank.Text, accountNumber.Text, contractNumber.Text, surname.Text, name.Text, patronymic.Text, tempPhoneNumber);

            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        #endregion Protected methods

        #region Private methods

        private void FillFields(PaymentDto payment)
        {
            // Each key is looked up separately; a missing or empty value leaves that field with
            // whatever it held before, such as the template.
            var parser = new StringParser(payment.AccountNumber);

            var tempValue = parser.GetParamValue("BIK");
            if (!string.IsNullOrEmpty(tempValue))
            {
                // BIC, account and phone are reformatted through their templates; contract number
                // and names are copied as stored.
                bicBank.Text = tempValue.FillTemplate(PaymentHelper.DefaultBicBank);
            }

            tempValue = parser.GetParamValue("account");
            if (!string.IsNullOrEmpty(tempValue))
            {
                accountNumber.Text = tempValue.FillTemplate(PaymentHelper.DefaultAcountNumber);
            }

            tempValue = parser.GetParamValue("number");
            if (!string.IsNullOrEmpty(tempValue))
            {
                contractNumber.Text = tempValue;
            }

            tempValue = parser.GetParamValue("surname");
            if (!string.IsNullOrEmpty(tempValue))
            {
                surname.Text = tempValue;
            }

            tempValue = parser.GetParamValue("firstname");
            if (!string.IsNullOrEmpty(tempValue))
            {
                name.Text = tempValue;
            }

            tempValue = parser.GetParamValue("secondname");
            if (!string.IsNullOrEmpty(tempValue))
            {
                patronymic.Text = tempValue;
            }

            tempValue = parser.GetParamValue("phonenumber");
            if (!string.IsNullOrEmpty(tempValue))
            {
                // Parentheses are stripped before the template is applied, so a stored value with
                // or without them is formatted the same way.
                tempValue = tempValue.Replace("(", "").Replace(")", "");
                phoneNumber.Text = tempValue.FillTemplate(PaymentHelper.DefaultPhone);
            }

            // Both amounts are written unconditionally, overwriting whatever the amount boxes
            // held.
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }
        #endregion Private methods

        public override IDictionary<string, string> GetReadableValues()
        {
            // Maps Russian field captions to the current texts; the two amounts are not included.
            var ret = new Dictionary<string, string>
                {
                    {"Контактный телефон", phoneNumber.Text},
                    {"БИК банка", bicBank.Text},
                    {"Номер счета", accountNumber.Text},
                    {"Номер договора", contractNumber.Text},
                    {"Фамилия", surname.Text},
                    {"Имя", name.Text},
                    {"Отчество", patronymic.Text},
                };
            
            return ret;
        }

        private void contractNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return is marked handled and focus moves to the next control, so pressing Enter
                // in the contract number box advances through the form.
                var fe = e.OriginalSource as FrameworkElement;
                e.Handled = true;
                fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the amount to be received works the other way from the paymentFromClient
            // handler and recomputes the source amount through the base page.
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);          
        }
    }
}
