/*
 * Payment page for the Visa provider with four inputs: card number, phone number, the amount taken
 * from the client and the amount sent on. Validate checks them and writes messages into the error
 * labels, InitField turns them into the account string and amounts, and FillFields reverses that
 * when an existing payment is edited. Edits to either amount call the base page's calculation
 * helpers with both amount boxes and the commission label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using WinClient.Core;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using ClientServer;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Interaction logic for Visa.xaml
    /// </summary>
    public partial class Visa : PaymentPage
    {
        public Visa(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            // The templates are assigned before FillFields runs, since FillFields formats stored
            // values with the same templates.
            cardNumber.TemplateText = PaymentHelper.DefaultVisaCardNumber;
            phoneNumber.TemplateText = PaymentHelper.DefaultPhone;

            //Заполняем поля
            if (PageType == UI.PageType.Edit)
            {
                FillFields(EditedPayment);
            }

            //Инициализируем вспомогательные элементы
            InicNavigationPanel(navigationPanel); //Панель навигации (кнопки "Далее" и "Вернуться на главную")
            InicCommissionImage(commissionImage); //кнопка комиссии
            InicCheckImage(chkImage, chkResultImage); //кнопка печати чека
            InicAddToTopImage(addTopImage); //добавить в топ
        }

        /// <summary>
        /// Only a setter: the base page can post a message to the globalError label but not read it
        /// back.
        /// </summary>
        protected override string GlobalError
        {
            set
            {
                globalError.Content = value;
            }
        }

        /// <summary>
        /// Проверка введенных значений. true - значения корректны, иначе false
        /// </summary>
        /// <returns></returns>
        protected override bool Validate()
        {
            // Every error label is cleared first so messages from an earlier attempt do not
            // linger; every check then runs, so all faulty fields are reported at once rather than
            // only the first.
            bool success = true;

            phoneNumberError.Content = string.Empty;
            cardNumberError.Content = string.Empty;
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;
            globalError.Content = string.Empty;

            // Any '*' still present in the masked text counts as an unfilled field.
            if (phoneNumber.Text.IndexOf('*') != -1)
            {
                success = false;
                phoneNumberError.Content = "Введите номер телефона";
            }


            if (cardNumber.Text.IndexOf('*') != -1)
            {
                success = false;
                cardNumberError.Content = "Введите номер карты";
            }

            decimal paymentFrom = 0;
            decimal paymentTo = 0;

            bool validPaymentFrom = false;
            bool validPaymentTo = false;

            if (string.IsNullOrEmpty(paymentFromClient.Text))
            {
                success = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                // After parsing, the checks go negative, above MaxPaymentSumm, below
                // MinPaymentSumm, and the first hit wins. Only a negative amount clears
                // validPaymentFrom, so an amount outside the provider's limits still takes part in
                // the commission check below.
                validPaymentFrom = DecimalParser.TryParse(paymentFromClient.Text, out paymentFrom);
                if (!validPaymentFrom)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    success = false;
                }
                else if (paymentFrom < 0)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    success = false;
                    validPaymentFrom = false;
                }
                else if (paymentFrom > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    success = false;
                }
                else if (paymentFrom < (decimal)ProviderItem.MinPaymentSumm)
                {
                    paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    success = false;
                }
            }
            if (string.IsNullOrEmpty(paymentToAmount.Text))
            {
                success = false;
                paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                // Same sequence as for the client amount, using the paymentToAmount fields.
                validPaymentTo = DecimalParser.TryParse(paymentToAmount.Text, out paymentTo);
                if (!validPaymentTo)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    success = false;
                }
                else if (paymentTo < 0)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    success = false;
                    validPaymentTo = false;
                }
                else if (paymentTo > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    success = false;
                }
                else if (paymentTo < (decimal)ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    success = false;
                }
            }

            // The commission is the client amount minus the amount sent: 1000 taken and 980 sent
            // leaves 20, below the 25 minimum, so the form fails with a global message; this is
            // checked only when both amounts parsed and neither is negative.
            if (validPaymentFrom)
            {
                int minComission = 25; //минимальная комиссия

                if (validPaymentTo && paymentFrom - paymentTo < minComission)
                {
                    globalError.Content = "Комиссия на провайдер Visa должна быть не менее " + minComission + " руб.";
                    success = false;
                }
            }

            return success;
        }


        /// <summary>
        /// Uses Parse rather than TryParse, so the amount fields must hold numbers Validate has
        /// accepted. Spaces are stripped from the phone, while the card number is stored as typed.
        /// </summary>
        protected override void InitField()
        {

            string phone = phoneNumber.Text.Replace(" ", string.Empty);

            // The keys "number" and "phonenumber" must match those FillFields reads back.
            AccountNumber = string.Format("number={0};phonenumber={1};",
                cardNumber.Text, phone);

            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);

        }

        /// <summary>
        /// Brackets and dashes are stripped from the stored phone before FillTemplate lays the
        /// digits back into the phone template; the amounts are written back with decimal.ToString,
        /// which uses the current culture.
        /// </summary>
        private void FillFields(PaymentDto payment)
        {
            StringParser parser = new StringParser(payment.AccountNumber);

            string value = parser.GetParamValue("number");
            if (!string.IsNullOrEmpty(value))
            {
                cardNumber.Text = value.FillTemplate(PaymentHelper.DefaultVisaCardNumber);
            }
            value = parser.GetParamValue("phonenumber");
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Replace("(", "").Replace(")", "").Replace("-", "");
                phoneNumber.Text = value.FillTemplate(PaymentHelper.DefaultPhone);
            }

            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Returns the raw texts of the phone and card boxes under their display labels, template
        /// characters included.
        /// </summary>
        public override IDictionary<string, string> GetReadableValues()
        {
            var d = new Dictionary<string, string>() 
            { 
                { "Номер телефона", phoneNumber.Text },
                { "Номер карты", cardNumber.Text}
            };
            return d;
        }
    }
}
