/*
 * Payment page for a bank transfer form with phone, bank BIK, account, card number, surname, name,
 * patronymic and two amounts. The constructor sets the masked templates and refills the fields
 * from a stored payment when editing or duplicating. It then wires the shared base-page images and
 * navigation. Validate checks every field and writes errors into the matching labels. InitField
 * packs the fields into one key=value; account string, which FillFields splits back by the same
 * keys, and it also fills AmountFrom and AmountTo. Typing in either amount box hands both boxes to
 * a base-class calculation.
 */
using pelranix;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using pelranix;
using System.Xml.Serialization;
using WinClient.Core;
using ClientServer;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Interaction logic for Bank2.xaml
    /// </summary>
    public partial class Bank2 : PaymentPage
    {
        public Bank2(pelranix.ProviderItem providerItem, PageType pageType = PageType.Pay, WinClient.DataLayer.PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            phoneNumber.TemplateText = PaymentHelper.DefaultPhone;
            bicBank.TemplateText = PaymentHelper.DefaultBicBank;
            accountNumber.TemplateText = PaymentHelper.DefaultAcountNumber;

            // Edit refills the fields from EditedPayment, while Duplicate refills them from the
            // payment argument itself; for Pay nothing is refilled.
            if (this.PageType == PageType.Edit)
            {
                FillFields(EditedPayment);
            }

            if (this.PageType == PageType.Duplicate)
            {
                FillFields(payment);
            }

            InicNavigationPanel(navigationPanel);

            InicCommissionImage(commissionImage);

            InicCheckImage(chkImage, chkResultImage);

            InicAddToTopImage(addTopImage);

            InicPreviewImage(previewImage);
        }

        /// <summary>
        /// Clears every error label first so messages from an earlier run do not linger. It then
        /// checks all fields without stopping at the first failure, so each invalid field gets its
        /// own message. It returns true only when no check failed.
        /// </summary>
        protected override bool Validate()
        {
            bool isValid = true;

            phoneNumberError.Content = string.Empty;
            bicBankError.Content = string.Empty;
            accountNumberError.Content = string.Empty;
            cardNumberError.Content = string.Empty;
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;
            surnameError.Content = string.Empty;
            nameError.Content = string.Empty;
            patronymicError.Content = string.Empty;
            globalError.Content = string.Empty;

            // Any '*' left in the text of these masked boxes counts as an unfilled field, whereas
            // the card number only has to be non-empty.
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

            if (cardNumber.Text == string.Empty)
            {
                isValid = false;
                cardNumberError.Content = "Введите номер карты";
            }

            // validFromClient and validToAmount record whether each amount parsed to a usable
            // number, and they gate the commission check below.
            decimal paymentFromClientDecimal = 0;
            decimal paymentToAmountDecimal = 0;
            bool validFromClient = false;
            bool validToAmount = false;

            if (string.IsNullOrEmpty(paymentFromClient.Text))
            {
                isValid = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                validFromClient = DecimalParser.TryParse(paymentFromClient.Text, out paymentFromClientDecimal);                
                if (!validFromClient)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (paymentFromClientDecimal < 0)
                {
                    // Only the negative case clears validFromClient. Amounts above MaxPaymentSumm
                    // or below MinPaymentSumm still count as parsed, so the commission check can
                    // add its own message as well.
                    paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    validFromClient = false;
                }
                else if (paymentFromClientDecimal > ProviderItem.MaxPaymentSumm)
                {
                    // The else-if chain shows one message per box: a value over the maximum is
                    // never also tested against the minimum.
                    paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm; 
                    isValid = false;
                }
                else if (paymentFromClientDecimal < ProviderItem.MinPaymentSumm)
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
                // The credited amount goes through the same chain as the paid amount, against the
                // same provider limits.
                validToAmount = DecimalParser.TryParse(paymentToAmount.Text, out paymentToAmountDecimal);                
                if (!validToAmount)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (paymentToAmountDecimal < 0)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    validToAmount = false;
                }
                else if (paymentToAmountDecimal > ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm; 
                    isValid = false;
                }
                else if (paymentToAmountDecimal < ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }                
            }

            int minCommission = 15;
            // The gap between the two amounts must reach minCommission: paid 100 and credited 90
            // leave 10, which is below 15, so globalError is set; paid 115 and credited 100 pass
            // at exactly 15.
            if (validFromClient && validToAmount && (paymentFromClientDecimal - paymentToAmountDecimal) < minCommission)
            {
                globalError.Content = "Комиссия на банковский провайдер должна быть не менее " + minCommission + " руб.";
                isValid = false;
            }

            // Surname, name and patronymic only need to be non-empty, so text made only of spaces
            // passes.
            if (surname.Text == string.Empty)
            {
                isValid = false;
                surnameError.Content = "Введите фамилию";
            }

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
        /// Routes messages assigned through the base class into globalError, the same label that
        /// Validate clears and fills.
        /// </summary>
        protected override string GlobalError
        {
            set { globalError.Content = value; }
        }

        /// <summary>
        /// Editing the paid amount hands both boxes and commissionLabel to the base class's
        /// CalculateCommission.
        /// </summary>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Strips dashes, spaces and parentheses from the phone, so "(123) 456-78-90" becomes
        /// "1234567890". It then writes all fields as key=value; pairs in a fixed order, with the
        /// keys that FillFields reads back.
        /// </summary>
        protected override void InitField()
        {
            string phone = phoneNumber.Text
                .Replace("-", "")
                .Replace(" ", "")
                .Replace("(", "")
                .Replace(")", "");

            AccountNumber = string.Format(
                "BIK={0};account={1};number={2};surname={3};firstname={4};secondname={5};phonenumber={6};",
                bicBank.Text,
                accountNumber.Text,
                cardNumber.Text,
                surname.Text,
                name.Text,
                patronymic.Text,
                phone
                );

            // AmountFrom and AmountTo are parsed from the box text at this moment, not taken from
            // the values Validate parsed.
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        /// <summary>
        /// Reads back from the stored account string each key written by InitField; a missing or
        /// empty value leaves that box untouched.
        /// </summary>
        private void FillFields(WinClient.DataLayer.PaymentDto payment)
        {          
            StringParser sp = new StringParser(payment.AccountNumber);
            string value = sp.GetParamValue("BIK");
            if (!string.IsNullOrEmpty(value))
                bicBank.Text = value.FillTemplate(PaymentHelper.DefaultBicBank);           
            
            value = sp.GetParamValue("account");
            if (!string.IsNullOrEmpty(value))
                accountNumber.Text = value.FillTemplate(PaymentHelper.DefaultAcountNumber);
            
            value = sp.GetParamValue("number");
            if (!string.IsNullOrEmpty(value))
                cardNumber.Text = value;
            
            value = sp.GetParamValue("surname");
            if (!string.IsNullOrEmpty(value))
                surname.Text = value; 
            
            value = sp.GetParamValue("firstname");
            if (!string.IsNullOrEmpty(value))
                name.Text = value; 
            
            value = sp.GetParamValue("secondname");
            if (!string.IsNullOrEmpty(value))
                patronymic.Text = value;
           
            value = sp.GetParamValue("phonenumber");
            if (!string.IsNullOrEmpty(value))
            {
                // Parentheses are removed before the value is shaped by FillTemplate with the
                // phone template.
                value = value.Replace("(", "").Replace(")", "");
                phoneNumber.Text = value.FillTemplate(PaymentHelper.DefaultPhone);
            }

            // Amounts are written with decimal.ToString under the current culture and are later
            // read back by DecimalParser.
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        /// <summary>
        /// Editing the credited amount calls CalculateAmountFrom instead, so each box drives a
        /// different base helper.
        /// </summary>
        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);            
        }

        /// <summary>
        /// Maps Russian labels to the raw text of each box, masked formatting included; the two
        /// amounts are not part of it.
        /// </summary>
        public override IDictionary<string, string> GetReadableValues()
        {
            var dict = new Dictionary<string, string>()
                    {                   
                        {"Контактный телефон", phoneNumber.Text},
                        {"БИК банка", bicBank.Text},
                        {"Номер счета", accountNumber.Text},
                        {"Номер карты", cardNumber.Text},
                        {"Фамилия", surname.Text},
                        {"Имя", name.Text},
                        {"Отчество", patronymic.Text}
                    };

            return dict;
        }
    }
}
