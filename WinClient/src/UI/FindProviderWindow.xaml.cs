/*
 * Lets the user search providers by name and open a payment page for the one clicked. Pressing
 * Return in the search box or clicking the button runs Find, which creates the data-layer manager
 * on first use, sets its theme, and fills the list with matching providers. Clicking a list item
 * rejects blocked providers, builds a pay page through the factory, and either opens a new host
 * window or swaps the page into the existing one.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;
using WinClient.UI.PaymentWindows;
using pelranix;
using WinClient.Helpers;


namespace WinClient.UI
{
    /// <summary>
    /// Interaction logic for FindProviderWindow.xaml
    /// </summary>
    public partial class FindProviderWindow : Window
    {
        /// <summary>
        /// Kept across clicks, so later selections reuse this host window until it reports being
        /// closed.
        /// </summary>
        private PaymentHostWindow paymentWindow;

        private IUIDataLayerManager UIDataLayerManager { get; set; }
        public FindProviderWindow()
        {            
            InitializeComponent();            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {            
            Find();            
        }

        private void Find()
        {
            // An empty search box does nothing and leaves the previous results in the list.
            if (!String.IsNullOrEmpty(prNameTb.Text))
            {
                if (UIDataLayerManager == null)
                {
                    UIDataLayerManager = UIDataLayerManagerFactory.GetInstance();
                    UIDataLayerManager.CurrentTheme = Theme.PinPad2;
                }
                prListBox.ItemsSource = UIDataLayerManager.GetProvidersByFilter(prNameTb.Text);
            }
        }

        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception in this handler, including one from a sender that is not a
                // ListBoxItem, is caught by the empty catch below, so nothing is shown to the
                // user.
                ProviderItem data = (((sender as ListBoxItem).Content as ProviderItem));
                if (data != null)
                {
                    if (data.IsBlocked)
                    {
                        MessageBox.Show("Провайдер отключен");
                        return;
                    }
                    PaymentPage paymentPage = PaymentWindowFactory.GetPage(data, PageType.Pay);
                    if (paymentPage != null)
                    {
                        // A new host is built when none exists yet or the last one was closed;
                        // otherwise only its page is replaced.
                        if ((paymentWindow == null) || (paymentWindow.IsClosed))
                        {
                            // Queued on the dispatcher, so the window opens after this click
                            // handler returns.
                            this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                            {
                                paymentWindow = new PaymentHostWindow(paymentPage);
                                paymentPage.HostWindow = paymentWindow;
                                paymentWindow.Show();
                            }));
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke((ThreadStart)(() =>
                            {
                                paymentWindow.SetPage(paymentPage);
                                paymentPage.HostWindow = paymentWindow;
                            }));
                        }
                    }
                    else
                    {
                        MessageBox.Show("Извините! Данный провайдер еще недоступен в этой версии программы!");
                    }
                }
            }
            catch { };
        }

        private void prNameTb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Find();
            }
        }
    }
}
