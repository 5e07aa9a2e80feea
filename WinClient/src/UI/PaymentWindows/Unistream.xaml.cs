/*
 * Transfer page that collects an amount, a currency, a country and a resident flag, and packs them
 * into AccountNumber as a semicolon-separated key=value string. CalculateSum_Click checks the
 * amount and the country/currency rule, then hands this page and the provider to
 * UnistreamAuthorization. Validate accepts everything, and InitField uses the parsed amount for
 * both amounts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinClient.DataLayer;
using pelranix;
using WinClient.Helpers;
using ClientServer;

namespace WinClient.UI.PaymentWindows
{
	public partial class Unistream : PaymentPage
	{
		/// <summary>
		/// Kept so CalculateSum_Click can hand the provider to the authorization page.
		/// </summary>
		private ProviderItem provider { get; set; }

		public Unistream(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null, string phoneNumber = null)
            : base(providerItem, pageType, payment)
        {
			provider = providerItem;
            InitializeComponent();
			InicAddToTopImage(this.addTopImage);
        }

		protected override bool Validate()
		{
			return true;
		}

        private void NoCopyPaste(object sender, DataObjectEventArgs e)
        {
            e.CancelCommand();
        }

        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        protected override void InitField()
        {
			AccountNumber = String.Empty;
			// Both amounts get the same value, so no commission is taken out here.
			AmountTo = AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
        }

        private void FillFields(PaymentDto payment)
        {
            
        }

        protected override string GlobalError
        {
            set
            {
                globalError.Content = value;
            }
        }

		public override System.Collections.Generic.IDictionary<string, string> GetReadableValues()
        {
            return null;
        }

		private void paymentToAmount_KeyDown(object sender, KeyEventArgs e)
		{
			
		}

		private void CalculateSum_Click(object sender, RoutedEventArgs e)
		{
			decimal summ = 0;
			// Tries the amount with '.' and then with ',' so both separators work. Example: "1,5"
			// is first tried as "1.5". Text that parses neither way, and zero, leaves summ at 0
			// and ends in the error message below.
			if (!Decimal.TryParse(paymentFromClient.Text.Replace(',', '.'), out summ))
			{
				Decimal.TryParse(paymentFromClient.Text.Replace('.', ','), out summ);
			}
			if (summ > 0)
			{
				string country = string.Empty;
				string currency = string.Empty;
				// The selected item's Name is the code sent on; if nothing is selected, the string
				// stays empty.
				foreach (ComboBoxItem item in this.CurrencyCB.Items)
				{
					if (item.IsSelected)
					{
						currency = item.Name;
						break;
					}
				}
				foreach (ComboBoxItem item in this.CountryCB.Items)
				{
					if (item.IsSelected)
					{
						country = item.Name;
						break;
					}
				}

				// With Russia chosen, only rubles may be sent; any other currency stops here with
				// an error.
				if (country == "RUS" && currency!="RUB")
				{
					this.globalError.Content = "Для РФ доступны только рублёвые переводы";
					this.globalError.Visibility = Visibility.Visible;
					return;
				}

				// The invariant culture always writes the amount with '.', whatever the local
				// settings; RfResident is 1 when the box is ticked, else 0.
				this.AccountNumber = $"Country={country};WithdrawCurrency={currency};Amount={summ.ToString(System.Globalization.CultureInfo.InvariantCulture)};RfResident={(this.IsResident.IsChecked.Value ? 1 : 0)}";


				// Passes this page along, so the next page can read the AccountNumber string just
				// built.
				NavigationService.Navigate(new UnistreamAuthorization(this, false, provider));

				return;
			}
			this.globalError.Content = "Укажите верную сумму перевода";
			this.globalError.Visibility = Visibility.Visible;
		}
	}
}
