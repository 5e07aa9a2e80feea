/*
 * Page that tells the user the update is downloaded and a restart is needed. ReloadNowClick starts
 * Updater.StartSattelite for Country.Russia and then closes the host window; ReloadAfterClick only
 * closes it. Whoever hosts the page must set WindowHost first.
 */
using System.Windows;
using System.Windows.Controls;
using WinClient.Core.Update;
using ClientServer;

namespace WinClient.UI.Update
{
	/// <summary>
	/// Interaction logic for SuccessfulUpdatePage.xaml
	/// </summary>
	public partial class SuccessfulUpdatePage : Page
	{
		public SuccessfulUpdatePage()
		{
			InitializeComponent();
		    resultText.Text =
		        "Win Client успешно загружен. Для того, чтобы изменения вступили в силу, необходимо выполнить перезапуск программы.";
		}

		public Window WindowHost { get; set; }

		private void ReloadNowClick(object sender, RoutedEventArgs e)
		{
            Updater updater = new Updater(Country.Russia);
			updater.StartSattelite();
            
			WindowHost.Close();
		}

		private void ReloadAfterClick(object sender, RoutedEventArgs e)
		{
			WindowHost.Close();
		}
	}
}
