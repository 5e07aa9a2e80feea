/*
 * Shows and saves which banknote denominations the validator accepts. SetModel labels the check
 * boxes for the current country and then ticks them from the stored validator settings. Clicking
 * any box enables Accept. Accept writes every box state back through the settings manager and
 * marks the client settings model. SetModel must run before Accept, because the model reference is
 * only assigned there.
 */
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace windows.Controls
{
	public partial class ValidatorSettings : UserControl
	{
		/// <summary>
		/// Модель
		/// </summary>
		private ClientSettings clientSettings { get; set; }
		public ValidatorSettings()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Заполняем форму настроек из модели
		/// </summary>
		public void SetModel(ClientSettings cs)
		{
			clientSettings = cs;
			// Boxes 8 and 9 start hidden, and each country branch re-shows only the ones it uses.
			// For any other country, the labels from the markup stay unchanged.
			chbNominal8.Visibility = chbNominal9.Visibility = Visibility.Hidden;
			if (Pages.GlobalApp.CurrentCountry == ClientServer.Country.ru)
			{
				chbNominal1.Content = "10 руб.";
				chbNominal2.Content = "50 руб.";
				chbNominal3.Content = "100 руб.";
				chbNominal4.Content = "500 руб.";
				chbNominal5.Content = "1000 руб.";
				chbNominal6.Content = "5000 руб.";
				chbNominal8.Visibility = chbNominal9.Visibility = Visibility.Visible;
				chbNominal8.Content = "200 руб.";
				chbNominal9.Content = "2000 руб.";
			}
			if (Pages.GlobalApp.CurrentCountry == ClientServer.Country.kz)
			{
				chbNominal1.Content = "200 тг.";
				chbNominal2.Content = "500 тг.";
				chbNominal3.Content = "1000 тг.";
				chbNominal4.Content = "2000 тг.";
				chbNominal5.Content = "5000 тг.";
				chbNominal6.Content = "10000 тг.";
				// Box 9 stays hidden here, but it is still ticked from the stored settings and
				// saved back on Accept.
				chbNominal8.Visibility = Visibility.Visible;
				chbNominal8.Content = "20000 тг.";
			}
			// A new manager is created on each call, and its Instance supplies one stored flag per
			// box.
			pelranix.Settings.ValidatorSettings vs = new pelranix.Settings.ValidatorSettingsManager().Instance;
			chbNominal1.IsChecked = vs.Nominal1;
			chbNominal2.IsChecked = vs.Nominal2;
			chbNominal3.IsChecked = vs.Nominal3;
			chbNominal4.IsChecked = vs.Nominal4;
			chbNominal5.IsChecked = vs.Nominal5;
			chbNominal6.IsChecked = vs.Nominal6;
			chbNominal8.IsChecked = vs.Nominal8;
			chbNominal9.IsChecked = vs.Nominal9;
		}
		/// <summary>
		/// Любое изменение - разрешить кнопку Принять
		/// </summary>
		private void chbNominal_Click(object sender, RoutedEventArgs e)
		{
			acceptButton.IsEnabled = true;
		}
		/// <summary>
		/// Перезапись настроек валидатора
		/// </summary>
		private void acceptButton_Click(object sender, RoutedEventArgs e)
		{
			// IsChecked is a nullable bool, so an indeterminate box is saved as not accepted.
			pelranix.Settings.ValidatorSettings vs = new pelranix.Settings.ValidatorSettings()
			{
				Nominal1 = chbNominal1.IsChecked ?? false,
				Nominal2 = chbNominal2.IsChecked ?? false,
				Nominal3 = chbNominal3.IsChecked ?? false,
				Nominal4 = chbNominal4.IsChecked ?? false,
				Nominal5 = chbNominal5.IsChecked ?? false,
				Nominal6 = chbNominal6.IsChecked ?? false,
				Nominal8 = chbNominal8.IsChecked ?? false,
				Nominal9 = chbNominal9.IsChecked ?? false,
			};
			new pelranix.Settings.ValidatorSettingsManager().Serialize(vs);
			// Accept stays disabled until the next box click, so another save is offered only
			// after a change.
			acceptButton.IsEnabled = false;
			clientSettings.ValidatorSettingsIsSet = true;
		}
	}
}
