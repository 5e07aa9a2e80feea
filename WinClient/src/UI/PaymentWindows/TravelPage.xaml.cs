/*
 * Payment page for travel bookings. It collects a contact phone, a booking account number, a
 * service from a fixed list, the sender's surname, first name and patronymic, and two amounts. It
 * packs them into the semicolon-separated AccountNumber string, and FillFields parses that string
 * back for Edit and Duplicate pages. It overrides Validate, InitField, GlobalError and
 * GetReadableValues from PaymentPage, and the two amount boxes call the base class's commission
 * helpers whenever their text changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;
using WinClient.DataLayer;
using WinClient.Core;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using ClientServer;

namespace WinClient.UI.PaymentWindows
{
    public partial class TravelPage : PaymentPage
    {
        /// <summary>
        /// The keys are the codes written to trnService in AccountNumber; the values are the labels
        /// shown in the combo box.
        /// </summary>
        private readonly Dictionary<String, String> paymentServices = new Dictionary<String, String>() { { "32", "Турпакет" }, { "33", "Гостиница" }, { "34", "Авиабилеты" }, { "35", "Ж/Д билеты" } };

        public TravelPage(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            // The phone box starts from the default template; Validate treats any '*' left in it
            // as an incomplete number.
            phoneNumber.TemplateText = PaymentHelper.DefaultPhone;

            // Binding a dictionary makes every item a KeyValuePair, which InitField relies on when
            // it casts SelectedItem.
            paymentService.ItemsSource = paymentServices;

            if (this.PageType == PageType.Edit)
            {
                // Edit mode fills from the base class's EditedPayment, and Duplicate mode from the
                // payment passed in. Both run after InitializeComponent and ItemsSource are set,
                // because they write into those controls.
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

        protected override bool Validate()
        {
            Boolean isValid = true;

            // Every error label is cleared first so that messages from an earlier attempt do not
            // linger. The checks below never stop early, so all errors appear at once.
            phoneNumberError.Content = String.Empty;
            accountNumberError.Content = String.Empty;
            paymentServiceError.Content = String.Empty;
            surnameError.Content = String.Empty;
            nameError.Content = String.Empty;
            patronymicError.Content = String.Empty;
            paymentFromClientError.Content = String.Empty;
            paymentToAmountError.Content = String.Empty;
            globalError.Content = String.Empty;

            if (phoneNumber.Text.IndexOf('*') != -1)
            {
                isValid = false;
                phoneNumberError.Content = "Введите номер телефона";
            }

            // Only an exactly empty text fails; whitespace passes.
            if (accountNumber.Text == String.Empty)
            {
                isValid = false;
                accountNumberError.Content = "Введите номер счета";
            }

            Decimal amountFrom = 0;
            Decimal amountTo = 0;

            Boolean fromParsed = false;
            Boolean toParsed = false;

            if (String.IsNullOrEmpty(paymentFromClient.Text))
            {
                isValid = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                // Checks run in order: number, negative, maximum, minimum, and only the first
                // failure is shown. With MinPaymentSumm 10 and MaxPaymentSumm 5000, an entry of 7
                // shows "Минимум - 10", 6000 shows "Максимум - 5000", and -5 shows the
                // positive-number message.
                fromParsed = DecimalParser.TryParse(paymentFromClient.Text, out amountFrom);

                if (!fromParsed)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (amountFrom < 0)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    fromParsed = false;
                }
                else if (amountFrom > ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amountFrom < ProviderItem.MinPaymentSumm)
                {
                    paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }

            if (String.IsNullOrEmpty(paymentToAmount.Text))
            {
                isValid = false;
                paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                // The received amount follows the same rules on its own, and nothing here compares
                // it with the amount from the client.
                toParsed = DecimalParser.TryParse(paymentToAmount.Text, out amountTo);

                if (!toParsed)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (amountTo < 0)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    toParsed = false;
                }
                else if (amountTo > ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amountTo < ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }

            // SelectedValue is null until a service is chosen.
            if (paymentService.SelectedValue == null)
            {
                isValid = false;
                paymentServiceError.Content = "Укажите услугу";
            }

            // All three name parts are required, each checked only for an exactly empty text.
            if (surname.Text == String.Empty)
            {
                isValid = false;
                surnameError.Content = "Введите фамилию";
            }

            if (name.Text == String.Empty)
            {
                isValid = false;
                nameError.Content = "Введите имя";
            }

            if (patronymic.Text == String.Empty)
            {
                isValid = false;
                patronymicError.Content = "Введите отчество";
            }
            return isValid;
        }

        protected override string GlobalError
        {
            set
            {
                // Write-only. Validate clears this label at the start of each pass.
                globalError.Content = value;
            }
        }

        /// <summary>
        /// Обработка события изменения суммы платежа с клиента
        /// </summary>
        /// <param name="sender">
        /// Объект, у которого изменилось значение
        /// </param>
        /// <param name="e">
        /// Параметры события изменения значения
        /// </param>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the client's amount calls the base class's CalculateCommission with the two
            // amount boxes and the commission label.
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        protected override void InitField()
        {
            // Only spaces are removed; the brackets and dashes from the template stay in the
            // stored phone.
            String phone = phoneNumber.Text.Replace(" ", "");
            String currentService;
            // Unboxing a null SelectedItem into the KeyValuePair struct throws, so a service must
            // be selected before this runs.
            currentService = ((KeyValuePair<String, String>)paymentService.SelectedItem).Key;

            // With surname A, first name B, patronymic C, service 33 and account 123, the string
            // starts
            // "surnameSender=A;firstnameSender=B;patronymicSender=C;trnService=33;tAccountNumber=123;".
            // It ends with the phone and a fixed "tour=1". Values are inserted as typed.
            AccountNumber =
            String.Format("surnameSender={0};firstnameSender={1};patronymicSender={2};trnService={3};tAccountNumber={4};phoneSender={5};tour=1",
                surname.Text, name.Text, patronymic.Text, currentService, accountNumber.Text, phone);

            // Parses without a try, so the amount texts must already be valid numbers, as Validate
            // checks.
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        private void FillFields(PaymentDto payment)
        {
            // Each key is read from the stored AccountNumber string. A missing or empty value
            // leaves its control unchanged.
            StringParser parser = new StringParser(payment.AccountNumber);

            String str = parser.GetParamValue("surnameSender");

            if (!String.IsNullOrEmpty(str))
            {
                surname.Text = str;
            }

            str = parser.GetParamValue("firstnameSender");

            if (!string.IsNullOrEmpty(str))
            {
                name.Text = str;
            }

            str = parser.GetParamValue("patronymicSender");

            if (!String.IsNullOrEmpty(str))
            {
                patronymic.Text = str;
            }

            str = parser.GetParamValue("trnService");

            if (!String.IsNullOrEmpty(str))
            {
                // Selects the service by its code, the key written by InitField.
                paymentService.SelectedValue = str;
            }

            str = parser.GetParamValue("tAccountNumber");

            if (!String.IsNullOrEmpty(str))
            {
                accountNumber.Text = str;
            }

            str = parser.GetParamValue("phoneSender");

            if (!String.IsNullOrEmpty(str))
            {
                // Brackets and dashes are stripped so the digits can be placed back into the
                // default phone template.
                str = str.Replace("(", "").Replace(")", "").Replace("-", "");
                phoneNumber.Text = str.FillTemplate(PaymentHelper.DefaultPhone);
            }

            // Both amounts are always overwritten and are formatted with the current culture.
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        public override IDictionary<string, string> GetReadableValues()
        {
            // Lists the shown values under readable labels; the service entry uses the combo box's
            // display text rather than its code.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                { "Контактный телефон", phoneNumber.Text },
                { "Номер счета", accountNumber.Text },
                { "Бронь услуги", paymentService.Text },
                { "Фамилия", surname.Text },
                { "Имя", name.Text },
                { "Отчество", patronymic.Text }
            };

            return dict;
        }

        private void contractNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FrameworkElement fe = e.OriginalSource as FrameworkElement;
                // Enter is marked handled and moves focus to the next control instead of going
                // further.
                e.Handled = true;
                fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Обработка события изменения суммы платежа
        /// </summary>
        /// <param name="sender">
        /// Объект, у которого изменилось значение
        /// </param>
        /// <param name="e">
        /// Параметры события изменения значения
        /// </param>
        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the received amount calls CalculateAmountFrom with the same three controls
            // that the client amount's handler passes to CalculateCommission.
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }
    }
}
