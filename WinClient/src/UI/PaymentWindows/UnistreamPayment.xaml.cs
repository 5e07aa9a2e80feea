/*
 * A WPF payment page collects a payer's phone, passport and birth details, the city and the
 * beneficiary's name for a transfer that an earlier PaymentPage has already priced. The
 * constructor reads Country, WithdrawCurrency and Amount from that page's AccountNumber and shows
 * its AmountFrom as the amount with commission. The "check" button runs Validate, then InitField,
 * which packs every field into this page's AccountNumber as key=value; pairs and copies the
 * earlier page's amounts. It then navigates to Authorization. Two other buttons prefill empty
 * fields from a found earlier payment or reset the form to its templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using Cashregisters;
using WinClient.Core;
using WinClient.Helpers;
using WinClient.UI.Helpers;

namespace WinClient.UI.PaymentWindows 
{
    public partial class UnistreamPayment : PaymentPage
    {

        /// <summary>
        /// The page that priced the transfer; its AccountNumber and amounts are read in the
        /// constructor and again in InitField, so it must outlive this page's use.
        /// </summary>
        PaymentPage _paymentPage;

        public UnistreamPayment(ProviderItem providerItem, PaymentPage paymntPage, Window _host, PageType pageType = PageType.Pay, DataLayer.PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            HostWindow = _host;

            _paymentPage = paymntPage;

            // Templated inputs start from fixed default patterns; Validate treats any '*' still in
            // their text as an unfilled position.
            phoneNumber.TemplateText = PaymentHelper.DefaultPhone;

            series.TemplateText = PaymentHelper.DefaultPassportSerial;
            number.TemplateText = PaymentHelper.DefaultPassportNumber;
            issuerDepartmentCode.TemplateText = PaymentHelper.DefaultPassportDepartment;

            issueDate.TemplateText = birthDate.TemplateText = PaymentHelper.DefaultDate;

            // The earlier page's AccountNumber must already hold Country, WithdrawCurrency and
            // Amount; they are shown here and written back unchanged by InitField.
            ClientServer.StringParser parser = new ClientServer.StringParser(_paymentPage.AccountNumber);

            Country.Text = parser.GetParamValue("Country");
            WithdrawCurrency.Text = parser.GetParamValue("WithdrawCurrency");
            Amount.Text = parser.GetParamValue("Amount");
            
            AmountWithCommission.Text = _paymentPage.AmountFrom.ToString();

            InicAddToTopImage(addTopImage);

        }

        /// <summary>
        /// True when DateTime.TryParse, under the current culture, accepts the text; the parsed
        /// value is thrown away.
        /// </summary>
        bool IsDateTimeString(string str)
        {
            DateTime date;
            return DateTime.TryParse(str, out date);
        }

        /// <summary>
        /// Runs every check without stopping at the first failure, so all error labels are filled
        /// in one pass. Labels are cleared first so errors from a previous attempt disappear once
        /// fixed. Middle names are optional: their labels are only ever cleared.
        /// </summary>
        protected override bool Validate()
        {
            bool result = true;


            phoneNumberError.Content =
                middleNameError.Content =
                firstNameError.Content =
                lastNameError.Content =
                seriesError.Content =
                numberError.Content =
                issuerError.Content =
                issuerDepartmentCodeError.Content =
                issueDateError.Content =
                birthPlaceError.Content =
                birthDateError.Content =
                cityError.Content =
                BeneficiaryLastNameError.Content =
                BeneficiaryFirstNameError.Content =
                BeneficiaryMiddleNameError.Content = string.Empty;


            // Templated fields are checked for a leftover '*' instead of emptiness, because an
            // untouched template is never empty.
            if (phoneNumber.Text.IndexOf('*') != -1)
            {
                result = false;
                phoneNumberError.Content = "Введите номер телефона";
            }
            if (string.IsNullOrEmpty(firstName.Text))
            {
                result = false;
                firstNameError.Content = "Введите имя плательщика";
            }
            if (string.IsNullOrEmpty(lastName.Text))
            {
                result = false;
                lastNameError.Content = "Введите фамилию плательщика";
            }

            if (series.Text.IndexOf('*') != -1)
            {
                result = false;
                seriesError.Content = "Введите серию паспорта";
            }
            if (number.Text.IndexOf('*') != -1)
            {
                result = false;
                numberError.Content = "Введите номер паспорта";
            }
            if (string.IsNullOrEmpty(issuer.Text))
            {
                result = false;
                issuerError.Content = "Укажите орган выдавший паспорт";
            }

            if (issuerDepartmentCode.Text.IndexOf('*') != -1)
            {
                result = false;
                issuerDepartmentCodeError.Content = "Введите код подразделения";
            }

            // Both conditions are needed: a fully typed date with no '*' can still be invalid, for
            // example a month of 13, and TryParse rejects it.
            if (issueDate.Text.IndexOf('*') != -1 || !IsDateTimeString(issueDate.Text))
            {
                result = false;
                issueDateError.Content = "Введите верную дату выдачи";
            }

            if (string.IsNullOrEmpty(birthPlace.Text))
            {
                result = false;
                birthPlaceError.Content = "Укажите место рождения";
            }

            if (birthDate.Text.IndexOf('*') != -1 || !IsDateTimeString(birthDate.Text))
            {
                result = false;
                birthDateError.Content = "Введите дату рождения";
            }

            if (string.IsNullOrEmpty(city.Text))
            {
                result = false;
                cityError.Content = "Укажите город";
            }


            if (string.IsNullOrEmpty(BeneficiaryFirstName.Text))
            {
                result = false;
                BeneficiaryFirstNameError.Content = "Введите имя";
            }
            if (string.IsNullOrEmpty(BeneficiaryLastName.Text))
            {
                result = false;
                BeneficiaryLastNameError.Content = "Введите фамилию";
            }

            return result;
        }


        /// <summary>
        /// Write-only hook that lets the base class show a page-wide error in the globalError
        /// label.
        /// </summary>
        protected override string GlobalError
        {
            set
            {
                globalError.Content = value;
            }
        }


        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        { }


        protected override void InitField()
        {
            // Strips the formatting characters the phone template adds, e.g. "(000) 111-22-33"
            // becomes "0001112233"; other characters such as a leading '+' are kept.
            string phone = phoneNumber.Text.Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");

            // Builds the ';'-separated key=value string that later pages receive in AccountNumber;
            // field values go in as typed. BeneficiaryRussiaResidence is always sent as 1, and
            // Country, WithdrawCurrency and Amount are the values read from the earlier page.
            this.AccountNumber = string.Format(
                               "phonenumber={0};" +
                               "middleName={1};" +
                               "firstName={2};" +
                               "lastName={3};" +
                               "series={4};" +
                               "number={5};" +
                               "issuer={6};" +
                               "issuerDepartmentCode={7};" +
                               "issueDate={8};" +
                               "birthPlace={9};" +
                               "birthDate={10};" +
                               "city={11};" +
                               "Country={12};" +
                               "BeneficiaryLastName={13};" +
                               "BeneficiaryFirstName={14};" +
                               "BeneficiaryMiddleName={15};" +
                               "BeneficiaryRussiaResidence=1;" +
                               "WithdrawCurrency={16};" +
                               "Amount={17};",

                               phone,
                               middleName.Text,
                               firstName.Text,
                               lastName.Text,
                               series.Text,
                               number.Text,
                               issuer.Text,
                               issuerDepartmentCode.Text,
                               issueDate.Text,
                               birthPlace.Text,
                               birthDate.Text,
                               city.Text,
                               Country.Text,
                               BeneficiaryLastName.Text,
                               BeneficiaryFirstName.Text,
                               BeneficiaryMiddleName.Text,
                               WithdrawCurrency.Text,
                               Amount.Text);

            // The amounts are taken from the earlier page, not recalculated from anything on this
            // form.
            AmountFrom = _paymentPage.AmountFrom;
            AmountTo = _paymentPage.AmountTo;
           

        }

        public override IDictionary<string, string> GetReadableValues()
        {
            return null;
        }

    
        private void CheckData_Click(object sender, RoutedEventArgs e)
        {
            // InitField runs only after validation passes, so AccountNumber is never built from
            // template placeholders; Authorization gets this page, carrying the new AccountNumber
            // and amounts.
            if (this.Validate())
            {
                InitField();
                NavigationService.Navigate(new Authorization(this, false));
            }
        }

        /// <summary>
        /// True if any character is '0' through '9'; an empty string gives false. FillFields uses
        /// it to tell whether a templated field has been typed into.
        /// </summary>
        bool ContainDigit(string str)
        {
            if (str.Contains("0") ||
                str.Contains("1") ||
                str.Contains("2") ||
                str.Contains("3") ||
                str.Contains("4") ||
                str.Contains("5") ||
                str.Contains("6") ||
                str.Contains("7") ||
                str.Contains("8") ||
                str.Contains("9")
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prefills the form from another payment's key=value string without overwriting the
        /// operator's input. Plain text fields are filled only while empty; templated fields only
        /// while they contain no digit. Country, WithdrawCurrency and Amount are never read here.
        /// </summary>
        void FillFields(string accountNumber)
        {
            ClientServer.StringParser parser = new ClientServer.StringParser(accountNumber);

            string value = parser.GetParamValue("phonenumber");
            // Unlike the other fields, the phone is replaced whenever the found payment has one,
            // even over an entered number.
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Replace("(", "").Replace(")", "");
                // Parentheses are removed first so FillTemplate lays the digits into the default
                // phone pattern.
                phoneNumber.Text = value.FillTemplate(PaymentHelper.DefaultPhone);
            }

            value = parser.GetParamValue("lastName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(lastName.Text))
            {
                lastName.Text = value;
            }

            value = parser.GetParamValue("firstName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(firstName.Text))
            {
                firstName.Text = value;
            }

            value = parser.GetParamValue("middleName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(middleName.Text))
            {
                middleName.Text = value;
            }

            value = parser.GetParamValue("series");
            // A series template with no digits counts as untouched, so the found value replaces
            // it; one partly typed is kept.
            if (!string.IsNullOrEmpty(value) && !ContainDigit(series.Text))
            {
                series.Text = value;
            }

            value = parser.GetParamValue("number");
            if (!string.IsNullOrEmpty(value) && !ContainDigit(number.Text))
            {
                number.Text = value;
            }

            value = parser.GetParamValue("issuer");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(issuer.Text))
            {
                issuer.Text = value;
            }

            value = parser.GetParamValue("issuerDepartmentCode");
            if (!string.IsNullOrEmpty(value) && !ContainDigit(issuerDepartmentCode.Text))
            {
                issuerDepartmentCode.Text = value;
            }

            // Drops a midnight time suffix so only the date part is shown, e.g.
            // "2001-02-03T00:00:00" becomes "2001-02-03".
            value = parser.GetParamValue("issueDate").Replace("T00:00:00", string.Empty);
            if (!string.IsNullOrEmpty(value) && !ContainDigit(issueDate.Text))
            {
                issueDate.Text = value;
            }

            value = parser.GetParamValue("birthPlace");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(birthPlace.Text))
            {
                birthPlace.Text = value;
            }

            // Same time-suffix removal as for the issue date.
            value = parser.GetParamValue("birthDate").Replace("T00:00:00", string.Empty); ;
            if (!string.IsNullOrEmpty(value) && !ContainDigit(birthDate.Text))
            {
                birthDate.Text = value;
            }

            value = parser.GetParamValue("city");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(city.Text))
            {
                city.Text = value;
            }

            value = parser.GetParamValue("BeneficiaryLastName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(BeneficiaryLastName.Text))
            {
                BeneficiaryLastName.Text = value;
            }

            value = parser.GetParamValue("BeneficiaryFirstName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(BeneficiaryFirstName.Text))
            {
                BeneficiaryFirstName.Text = value;
            }

            value = parser.GetParamValue("BeneficiaryMiddleName");
            if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(BeneficiaryMiddleName.Text))
            {
                BeneficiaryMiddleName.Text = value;
            }



        }

        /// <summary>
        /// The search window is modal, so Account is read only after it closes; a null or empty
        /// Account means nothing was chosen and the form is left as is.
        /// </summary>
        private void FillData_Click(object sender, RoutedEventArgs e)
        {
            WinClient.UI.Unistream.UnistreamFindPaymentWindow window = new WinClient.UI.Unistream.UnistreamFindPaymentWindow(true);
            window.ShowDialog();
            if (!string.IsNullOrEmpty(window.Account))
            {
                this.FillFields(window.Account);
            }
        }

        private void ClearData_Click(object sender, RoutedEventArgs e)
        {
            // Clearing happens only after the operator confirms with Yes.
            if (MessageBox.Show("Действительно хотите удалить все введенные данные?", "Очистить?", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                
                // Templated fields go back to their default patterns, not to empty, so the '*'
                // checks in Validate and the digit checks in FillFields treat them as unfilled
                // again.
                phoneNumber.Text = PaymentHelper.DefaultPhone;

                series.Text = PaymentHelper.DefaultPassportSerial;
                number.Text = PaymentHelper.DefaultPassportNumber;
                issuerDepartmentCode.Text = PaymentHelper.DefaultPassportDepartment;

                issueDate.Text = birthDate.Text = PaymentHelper.DefaultDate;

                // Country, WithdrawCurrency, Amount, AmountWithCommission and the error labels are
                // not changed by clearing.
                lastName.Text = firstName.Text = middleName.Text = issuer.Text = birthPlace.Text = city.Text = BeneficiaryLastName.Text = BeneficiaryFirstName.Text = BeneficiaryMiddleName.Text = string.Empty;
            }
        }

    }
}
