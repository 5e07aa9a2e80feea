/*
 * Collects sender passport, contact and beneficiary data for a foreign transfer, building on the
 * country, currency and amounts already chosen on the previous page. The constructor copies
 * Country, WithdrawCurrency and Amount from that page's account string, and its AmountFrom into
 * AmountWithCommission. CheckData_Click runs Validate, then InitField packs every field into
 * AccountNumber and copies the previous page's amounts, and only then navigates to Authorization.
 * FillData_Click can pre-fill empty fields from a transfer found in a dialog, and ClearData_Click
 * resets the inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WinClient.UI.Unistream;
using WinClient.Helpers;
using WinClient.UI.Helpers;

using pelranix;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Логика взаимодействия для UnistreamForeignPayment.xaml
    /// </summary>
    public partial class UnistreamForeignPayment : PaymentPage
    {
        /// <summary>
        /// Previous page; its AccountNumber and amounts are read in the constructor and again in
        /// InitField.
        /// </summary>
        PaymentPage _paymentPage;

        public UnistreamForeignPayment(ProviderItem providerItem, PaymentPage paymntPage, Window _host, PageType pageType = PageType.Pay, WinClient.DataLayer.PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            HostWindow = _host;
            _paymentPage = paymntPage;

            //Делаем контрол подсказки
            this.phoneNumber.TemplateText = Core.PaymentHelper.DefaultPhone;
            this.issueDate.TemplateText = birthDate.TemplateText = Core.PaymentHelper.DefaultDate;

            // Parameter values are copied as text without any checks.
            var sp = new ClientServer.StringParser(_paymentPage.AccountNumber);
            Country.Text = sp.GetParamValue("Country");
            WithdrawCurrency.Text = sp.GetParamValue("WithdrawCurrency");
            Amount.Text = sp.GetParamValue("Amount");
            AmountWithCommission.Text = _paymentPage.AmountFrom.ToString();

            base.InicAddToTopImage(addTopImage);
        }

        /// <summary>
        /// Accepts only ASCII '0' to '9'; an empty string returns true.
        /// </summary>
        private bool IsDigitsOnly(string str)
        {
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        private bool IsDateTimeString(string str)
        {
            DateTime result;
            // The parse uses the current culture, so the accepted date formats depend on system
            // settings.
            return DateTime.TryParse(str, out result);
        }

        protected override bool Validate()
        {
            bool isValid = true;


            // All labels are cleared first so messages from an earlier attempt disappear. Every
            // check then runs, so all errors show at once rather than only the first.
            phoneNumberError.Content = middleNameError.Content = firstNameError.Content = lastNameError.Content =
                numberError.Content = issueDateError.Content = birthPlaceError.Content = birthDateError.Content =
                cityError.Content = BeneficiaryLastNameError.Content = BeneficiaryFirstNameError.Content = BeneficiaryMiddleNameError.Content = string.Empty;

            //Номер телефона
            if (phoneNumber.Text.IndexOf('*') != -1)
            {
                // The phone is judged only by whether a '*' is present, not by its digit count.
                isValid = false;
                phoneNumberError.Content = "Введите номер телефона";
            }

            //Имя
            if (string.IsNullOrEmpty(firstName.Text))
            {
                isValid = false;
                firstNameError.Content = "Введите имя плательщика";
            }
            //Фамилия
            if (string.IsNullOrEmpty(lastName.Text))
            {
                isValid = false;
                lastNameError.Content = "Введите фамилию плательщика";
            }
            //Серия и номер паспорта
            if(number.Text.Length < 4 || number.Text.Length > 16)
            {
                // Only the length is checked; letters and spaces pass, so "AB 1234" (7 characters)
                // is accepted.
                isValid = false;
                numberError.Content = "Укажите верный номер паспорта (4-16 символов)";
            }
            //Дата выдачи паспорта
            if (issueDate.Text.IndexOf('*') != -1 || IsDateTimeString(issueDate.Text) == false)
            {
                // A date must both lack '*' and parse. Neither middle name is checked, so both
                // stay optional.
                isValid = false;
                issueDateError.Content = "Введите корректную дату выдачи паспорта";
            }
            //Место рождения
            if (string.IsNullOrEmpty(birthPlace.Text))
            {
                isValid = false;
                birthPlaceError.Content = "Укажите место рождения";
            }
            //Дата рождения
            if (birthDate.Text.IndexOf('*') != -1 || IsDateTimeString(birthDate.Text) == false)
            {
                isValid = false;
                birthDateError.Content = "Введите корректную дату рождения";
            }
            //Город
            if (string.IsNullOrEmpty(city.Text))
            {
                isValid = false;
                cityError.Content = "Укажите город";
            }
            //Имя бенифициара
            if (string.IsNullOrEmpty(BeneficiaryFirstName.Text))
            {
                isValid = false;
                BeneficiaryFirstNameError.Content = "Введите имя";
            }
            //Фамилия бенефециара
            if (string.IsNullOrEmpty(BeneficiaryLastName.Text))
            {
                isValid = false;
                BeneficiaryLastNameError.Content = "Введите фамилию";
            }

            return isValid;
        }

        protected override string GlobalError
        {
            set
            {
                // Routes errors set by the base page into this form's label.
                globalError.Content = value;
            }
        }

        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        protected override void InitField()
        {
            // Removes dashes, spaces and parentheses; for example "(912) 345-67-89" becomes
            // "9123456789".
            string phone = phoneNumber.Text.Replace("-", "").Replace(" ", "").Replace("(", "").Replace(")", "");

            //Определяем гражданство
            string citizenship = string.Empty;
            // Takes the Name of the first selected item; with none selected, Citizenship is sent
            // empty.
            foreach (ComboBoxItem item in citizenshipCB.Items)
                if (item.IsSelected)
                {
                    citizenship = item.Name;
                    break;
                }

            // Series, issuer and issuerDepartmentCode are always empty and
            // BeneficiaryRussiaResidence is always 0. The other values are inserted exactly as
            // typed, without trimming.
            AccountNumber = string.Format("phonenumber={0};middleName={1};firstName={2};lastName={3};series={4};number={5};issuer={6};issuerDepartmentCode={7};issueDate={8};birthPlace={9};birthDate={10};city={11};" +
                                          "Country={12};BeneficiaryLastName={13};BeneficiaryFirstName={14};BeneficiaryMiddleName={15};BeneficiaryRussiaResidence=0;WithdrawCurrency={16};Amount={17};Citizenship={18};",
                            phone, middleName.Text, firstName.Text, lastName.Text, "", number.Text, "", "",
                            issueDate.Text, birthPlace.Text, birthDate.Text, city.Text, Country.Text, 
                            BeneficiaryLastName.Text, BeneficiaryFirstName.Text, BeneficiaryMiddleName.Text, WithdrawCurrency.Text, this.Amount.Text, citizenship);

            // The amounts come from the previous page, not from this form's Amount text.
            AmountFrom = _paymentPage.AmountFrom;
            AmountTo = _paymentPage.AmountTo;
        }

        public override IDictionary<string, string> GetReadableValues()
        {
            return null;
        }

        private void CheckData_Click(object sender, RoutedEventArgs e)
        {
            // InitField runs only after validation passes, so AccountNumber is built from checked
            // input just before this page is handed to Authorization.
            if (Validate() == true)
            {
                InitField();
                this.NavigationService.Navigate(new Authorization(this, false));
            }
        }

        /// <summary>
        /// Any ASCII digit counts; FillFields uses this to fill a date only while the box holds no
        /// digit.
        /// </summary>
        private bool ContainDigit(string str)
        {
            if (str.Contains("0") || str.Contains("1") || str.Contains("2") || str.Contains("3") || str.Contains("4") ||
                str.Contains("5") || str.Contains("6") || str.Contains("7") || str.Contains("8") || str.Contains("9"))
                return true;
            else
                return false;
        }

        private void FillFields(string accountNumber)
        {
            ClientServer.StringParser sp = new ClientServer.StringParser(accountNumber);

            //Телефон 
            string tmpStr = sp.GetParamValue("phonenumber");
            if (!string.IsNullOrEmpty(tmpStr))
            {
                // The phone is always overwritten, unlike the other fields: parentheses are
                // removed and the rest is laid into the DefaultPhone template.
                tmpStr = tmpStr.Replace("(", "").Replace(")", "");
                phoneNumber.Text = tmpStr.FillTemplate(Core.PaymentHelper.DefaultPhone);
            }

            //Фамилия
            tmpStr = sp.GetParamValue("lastName");
            // Text fields are filled only when empty, so values the operator has already typed win
            // over the found data.
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(lastName.Text))
                lastName.Text = tmpStr;

            tmpStr = sp.GetParamValue("firstName");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(firstName.Text))
                firstName.Text = tmpStr;

            tmpStr = sp.GetParamValue("middleName");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(middleName.Text))
                middleName.Text = tmpStr;

            tmpStr = sp.GetParamValue("number");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(number.Text))
                number.Text = tmpStr;

            tmpStr = sp.GetParamValue("Citizenship");
            // Selects the first item whose Name equals the stored value; with no match, the
            // current selection stays.
            if (!string.IsNullOrEmpty(tmpStr))
                foreach (ComboBoxItem item in citizenshipCB.Items)
                    if (item.Name == tmpStr)
                    {
                        item.IsSelected = true;
                        break;
                    }

            // Strips a midnight time suffix, so "1990-05-01T00:00:00" becomes "1990-05-01". The
            // date is written only if the box has no digit yet.
            tmpStr = sp.GetParamValue("issueDate").Replace("T00:00:00", string.Empty);
            if (!string.IsNullOrEmpty(tmpStr) && ContainDigit(issueDate.Text) == false)
                issueDate.Text = tmpStr;

            tmpStr = sp.GetParamValue("birthPlace");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(birthPlace.Text))
                birthPlace.Text = tmpStr;

            tmpStr = sp.GetParamValue("birthDate").Replace("T00:00:00", string.Empty);
            if (!string.IsNullOrEmpty(tmpStr) && ContainDigit(birthDate.Text) == false)
                birthDate.Text = tmpStr;

            tmpStr = sp.GetParamValue("city");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(city.Text))
                city.Text = tmpStr;

            tmpStr = sp.GetParamValue("BeneficiaryLastName");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(BeneficiaryLastName.Text))
                BeneficiaryLastName.Text = tmpStr;

            tmpStr = sp.GetParamValue("BeneficiaryFirstName");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(BeneficiaryFirstName.Text))
                BeneficiaryFirstName.Text = tmpStr;

            tmpStr = sp.GetParamValue("BeneficiaryMiddleName");
            if (!string.IsNullOrEmpty(tmpStr) && string.IsNullOrEmpty(BeneficiaryMiddleName.Text))
                BeneficiaryMiddleName.Text = tmpStr;
        }

        private void FillData_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal; an empty Account afterwards leaves the form untouched.
            UnistreamFindPaymentWindow findPaymentWindwow = new UnistreamFindPaymentWindow(false);
            findPaymentWindwow.ShowDialog();

            if (string.IsNullOrEmpty(findPaymentWindwow.Account) == false)
                FillFields(findPaymentWindwow.Account);
        }

        private void ClearData_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Действительно хотите удалить все введенные данные?", "Очистить?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                // Restores the templates for phone, passport number and dates. The citizenship
                // selection and the fields copied from the previous page are not reset.
                phoneNumber.Text = Core.PaymentHelper.DefaultPhone;
                number.Text = Core.PaymentHelper.DefaultPassportNumber;
                issueDate.Text = birthDate.Text = Core.PaymentHelper.DefaultDate;

                lastName.Text = firstName.Text = middleName.Text = birthPlace.Text =
                    city.Text = BeneficiaryLastName.Text = BeneficiaryFirstName.Text = BeneficiaryMiddleName.Text = string.Empty;
            }
        }
    }
}
