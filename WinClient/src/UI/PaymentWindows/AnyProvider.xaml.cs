/*
 * Runs a payment page for one provider: the constructor shows the provider's prefix, caps the
 * number length, pre-fills fields when editing or duplicating a payment, then hands its controls
 * to the base page's set-up helpers. Validate checks the account number and both amounts and
 * writes a message beside each field that fails. InitField later joins the prefix and number into
 * the account number and parses both amounts, while FillFields does the reverse for an existing
 * payment. Typing in either amount field calls a base calculation helper with both amount fields
 * and the commission label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientServer;
using WinClient.DataLayer;
using pelranix;

namespace WinClient.UI.PaymentWindows
{
	/// <summary>
	/// Логика взаимодействия для AnyProvider.xaml
	/// </summary>
	public partial class AnyProvider : PaymentPage
	{
		public AnyProvider(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
			: base(providerItem, pageType, payment)
		{
			InitializeComponent();
			if (ProviderItem != null)
			{
				prefix.Content = ProviderItem.PrefixNumber;
			}

			number.MaxLength = providerItem.MaxLength;

			// Edit mode fills from the base class's EditedPayment, while Duplicate mode fills from
			// the payment passed in.
			if (PageType == PageType.Edit)
			{
				FillFields(EditedPayment);
			}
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

		protected override bool Validate()
		{
			bool check = true;
			// Messages are cleared first so that errors from an earlier attempt do not stay on
			// screen once fixed.
			numberError.Text = string.Empty;
			paymentFromClientError.Content = string.Empty;
			paymentToAmountError.Content = string.Empty;
			if (string.IsNullOrEmpty(number.Text))
			{
				check = false;
				numberError.Text = "Введите номер";
			}
			else if (ProviderItem.Keyboard == KeyBoardType.ONLY_DIGIT)
			{
				// FirstOrDefault returns default(char) when every character is a digit, so any
				// other result is the first bad character; "12a4" yields 'a' and fails.
				if (number.Text.ToCharArray().FirstOrDefault(c => !Char.IsDigit(c)) != default(char))
				{
					check = false;
					numberError.Text = "Номер должен быть числом";
				}
			}

			if (string.IsNullOrEmpty(paymentFromClient.Text))
			{
				check = false;
				paymentFromClientError.Content = "Введите значение";
			}
			else
			{
				decimal summ;
				var parsed = DecimalParser.TryParse(paymentFromClient.Text, out summ);
				if (!parsed)
				{
					paymentFromClientError.Content = "Должно быть числом";
					check = false;
				}
				else if (summ < 0m)
				{
					paymentFromClientError.Content = "Должно быть положительным";
					check = false;
					parsed = false;
				}
				else if (summ > (decimal)ProviderItem.MaxPaymentSumm)
				{
					paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
					check = false;
				}
				else if (summ < (decimal)ProviderItem.MinPaymentSumm)
				{
					paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
					check = false;
				}
			}


			if (string.IsNullOrEmpty(paymentToAmount.Text))
			{
				check = false;
				paymentToAmountError.Content = "Введите значение";
			}
			else
			{
				decimal summ;
				var parsed = DecimalParser.TryParse(paymentToAmount.Text, out summ);
				if (!parsed)
				{
					paymentToAmountError.Content = "Должно быть числом";
					check = false;
				}
				else if (summ < 0m)
				{
					paymentToAmountError.Content = "Должно быть положительным";
					check = false;
					parsed = false;
				}
				else if (summ > (decimal)ProviderItem.MaxPaymentSumm)
				{
					paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
					check = false;
				}
				else if (summ < (decimal)ProviderItem.MinPaymentSumm)
				{
					paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
					check = false;
				}
			}

			return check;
		}

		protected override string GlobalError
		{
			set
			{
				this.globalError.Content = value;
			}
		}

		private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
		{
			CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
		}

		protected override void InitField()
		{
			// The prefix is stored as part of the account number; prefix "7" and number
			// "9001234567" give "79001234567".
			AccountNumber = ProviderItem.PrefixNumber + number.Text;
			AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
			AmountTo = DecimalParser.Parse(paymentToAmount.Text);
		}

		private void FillFields(PaymentDto payment)
		{
			if (!string.IsNullOrEmpty(ProviderItem.PrefixNumber))
			{
				// Removes as many leading characters as the prefix has, undoing the join made in
				// InitField.
				number.Text = payment.AccountNumber.Substring(ProviderItem.PrefixNumber.Length);
			}
			else
			{
				number.Text = payment.AccountNumber;
			}
			paymentFromClient.Text = payment.AmountFrom.ToString();
			paymentToAmount.Text = payment.AmountTo.ToString();
		}

		private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
		{
			CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
		}

		public override IDictionary<string, string> GetReadableValues()
		{
			// Only the account number is listed; the amounts are not included.
			var nameValueDictionary = new Dictionary<string, string>
			{
				{"Номер", number.Text},
			};
			return nameValueDictionary;
		}

		private void number_TextInput(object sender, TextCompositionEventArgs e)
		{
		}

		private void number_TextChanged(object sender, TextChangedEventArgs e)
		{
			// At ten or more characters the event is marked handled, which stops it routing
			// further; the text already typed stays.
			if (number.Text.Length >= 10)
			{
                e.Handled = true;
                return;
			}

		    e.Handled = false;
		}
	}
}
