/*
 * Code-behind for a payment window that takes a card number and two amounts. The constructor sets
 * the card field's template text, refills the amounts when editing, and wires shared panels
 * through base helpers. Validate checks the card text and both amounts against the provider's
 * limits, showing one message per field. InitField then copies the values to the base payment
 * properties. Each amount field's text change calls a base method that recalculates from it.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using ClientServer;
using WinClient.Core;
using WinClient.DataLayer;
using pelranix;
using System;

namespace WinClient.UI.PaymentWindows
{
	/// <summary>
	/// Interaction logic for Mastercard.xaml
	/// </summary>
    public partial class Mastercard
    {
        public Mastercard(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            :base(providerItem, pageType, payment)
		{
            this.InitializeComponent();
            cardNumber.TemplateText = PaymentHelper.DefaultMastercardNumber;
            
            if(PageType == PageType.Edit)
            {
                FillFields(EditedPayment);
            }

            InicNavigationPanel(navigationPanel);
            InicCommissionImage(commissionImage);
            InicAddToTopImage(addTopImage);
		}

        protected override string GlobalError { set { globalError.Content = value; } }

        protected override bool Validate()
        {
            // Errors are cleared first so messages from a previous attempt disappear. All checks
            // still run, so every field shows its own error at once.
            var isValid = true;
            
            cardNumberError.Content = string.Empty;
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;
            globalError.Content = string.Empty;
            
            #region check card number

            // A '*' anywhere in the card text fails validation.
            if(cardNumber.Text.IndexOf('*') != -1)
            {
                isValid = false;
                cardNumberError.Content = "Введите номер карты";
            }
            #endregion

            #region check payment from client

            decimal paymentFromClientSumm = 0;
            Boolean isFromClientNumber = false;

            if(string.IsNullOrEmpty(paymentFromClient.Text))
            {
                isValid = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else 
            {
                // Checks run in order (number, non-negative, maximum, minimum), and only the first
                // failure sets the message. With a minimum of 10, input 5 shows the minimum error,
                // while -5 shows the positive-value error.
                isFromClientNumber = DecimalParser.TryParse(paymentFromClient.Text, out paymentFromClientSumm);
                if(!isFromClientNumber)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if(paymentFromClientSumm < 0)
                {
                    paymentFromClientError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    isFromClientNumber = false;
                }
                else if (paymentFromClientSumm > ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Content = ("Максимум - ") + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (paymentFromClientSumm < ProviderItem.MinPaymentSumm)
                {
                    paymentFromClientError.Content = ("Минимум - ") + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }
            #endregion

            #region check payment to client

            decimal paymentToClientSumm = 0;
            Boolean isToClientNumber = false;

            if (string.IsNullOrEmpty(paymentToAmount.Text))
            {
                isValid = false;
                paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                // The received amount follows the same rules and the same provider limits as the
                // amount paid.
                isToClientNumber = DecimalParser.TryParse(paymentToAmount.Text, out paymentToClientSumm);
                if (!isToClientNumber)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBeNumberErrorMessage;
                    isValid = false;
                }
                else if (paymentToClientSumm < 0)
                {
                    paymentToAmountError.Content = PaymentHelper.MustBePositiveErrorMessage;
                    isValid = false;
                    isToClientNumber = false;
                }
                else if (paymentToClientSumm > ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = ("Максимум - ") + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (paymentToClientSumm < ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = ("Минимум - ") + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            } 
            #endregion

            return isValid;
        }


        protected override void InitField()
        {
            // Hyphens are stripped, so 1234-5678 is stored as 12345678. The amounts are parsed
            // with the same DecimalParser used in Validate.
            AccountNumber = cardNumber.Text.Replace("-", string.Empty);
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        private void FillFields(PaymentDto payment)
        {
            // Only the amounts are restored, and decimal ToString uses the current culture.
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        #region calculate commission

        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passes both amount fields and the commission label to the base CalculateCommission.
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing the received amount goes the other way, through the base CalculateAmountFrom.
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }
        #endregion


        public override System.Collections.Generic.IDictionary<string, string> GetReadableValues()
        {
            // The card number is reported as typed, hyphens included.
            var r = new System.Collections.Generic.Dictionary<string, string> { { "Номер карты", cardNumber.Text } };
            return r;
        }
    }
}
