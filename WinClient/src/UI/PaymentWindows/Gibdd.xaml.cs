using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ClientServer;
using pelranix;
using WinClient.DataLayer;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Оплата штрафов ГИБДД: номер постановления (УИН, 20 или 25 цифр), плательщик и сумма.
    /// Номер счета платежа - "uin=...;fio=...;".
    /// </summary>
    public partial class Gibdd : PaymentPage
    {
        public Gibdd(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            if (PageType == PageType.Edit)
                FillFields(EditedPayment);
            if (PageType == PageType.Duplicate && payment != null)
                FillFields(payment);

            InicNavigationPanel(navigationPanel);
            InicCommissionImage(commissionImage);
            InicCheckImage(chkImage, chkResultImage);
            InicAddToTopImage(addTopImage);
            InicPreviewImage(previewImage);
            uin.Focus();
        }

        protected override bool Validate()
        {
            bool valid = true;
            uinError.Content = payerError.Content = paymentFromClientError.Content = paymentToAmountError.Content = string.Empty;

            string number = uin.Text.Trim();
            if ((number.Length != 20 && number.Length != 25) || !number.All(char.IsDigit))
            {
                uinError.Content = "УИН - 20 или 25 цифр";
                valid = false;
            }
            if (string.IsNullOrEmpty(payer.Text.Trim()))
            {
                payerError.Content = "Введите ФИО плательщика";
                valid = false;
            }

            valid &= CheckAmount(paymentFromClient, paymentFromClientError);
            valid &= CheckAmount(paymentToAmount, paymentToAmountError);
            return valid;
        }

        private bool CheckAmount(TextBox box, Label error)
        {
            decimal amount;
            if (string.IsNullOrEmpty(box.Text))
                error.Content = "Введите значение";
            else if (!DecimalParser.TryParse(box.Text, out amount))
                error.Content = "Должно быть числом";
            else if (amount < 0)
                error.Content = "Должно быть положительным";
            else if (amount > (decimal)ProviderItem.MaxPaymentSumm)
                error.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
            else if (amount < (decimal)ProviderItem.MinPaymentSumm)
                error.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
            else
                return true;
            return false;
        }

        protected override void InitField()
        {
            AccountNumber = "uin=" + uin.Text.Trim() + ";fio=" + payer.Text.Trim().Replace(";", " ") + ";";
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        private void FillFields(PaymentDto payment)
        {
            var parser = new StringParser(payment.AccountNumber);
            uin.Text = parser.GetParamValue("uin") ?? string.Empty;
            payer.Text = parser.GetParamValue("fio") ?? string.Empty;
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        protected override string GlobalError
        {
            set { globalError.Content = value; }
        }

        public override IDictionary<string, string> GetReadableValues()
        {
            return new Dictionary<string, string>
            {
                { "УИН", uin.Text.Trim() },
                { "Плательщик", payer.Text.Trim() }
            };
        }

        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }
    }
}
