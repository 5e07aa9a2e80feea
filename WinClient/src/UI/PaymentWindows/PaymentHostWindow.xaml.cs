/*
 * A window whose frame shows one page at a time: the constructor navigates to the first page and
 * SetPage to later ones, ignoring null. IsClosed becomes true when the Closed handler runs and is
 * never reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Interaction logic for PaymentHostWindow.xaml
    /// </summary>
    public partial class PaymentHostWindow : Window
    {
        public PaymentHostWindow(Page page)
        {
            InitializeComponent();

            mainFrame.Navigate(page);
        }

        public bool IsClosed { get; private set; }

        public void SetPage(Page page)
        {
            if (page != null)
            {
                mainFrame.Navigate(page);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsClosed = true;
        }
    }
}
