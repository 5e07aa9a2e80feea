/*
 * Dialog that searches for payments by document text and phone through WebServiceWrapper, passing
 * the resident flag given to the constructor. It lists each result as one summary line. On confirm
 * it keeps the raw string of the selected line, which callers read through Account. Account stays
 * empty after Back, or after Confirm with nothing selected.
 */
using System;
using System.Windows;
using WinClient.WebServices;
using ClientServer;

namespace WinClient.UI.Unistream
{
    /// <summary>
    /// Логика взаимодействия для UnistreamFindPaymentWindow.xaml
    /// </summary>
    public partial class UnistreamFindPaymentWindow : Window
    {
        private bool russiaResident = false;

        public string Account
        {
            get
            {
                return _account;
            }
        }
        private string _account = string.Empty;

        public UnistreamFindPaymentWindow(bool RussiaResident)
        {
            russiaResident = RussiaResident;
            InitializeComponent();
        }

        private void findButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is cleared before each search, so it shows only the latest results.
                AccounList.Items.Clear();
                var wsWrapper = new WebServiceWrapper();
                var res = wsWrapper.FindUnistreamPayments(russiaResident, documentTB.Text, phoneTB.Text);
                if (res != null)
                {
                    foreach (var account in res)
                    {
                        var item = new System.Windows.Controls.ListBoxItem();
                        // Each result is a parameter string that StringParser reads by name to
                        // build the summary line.
                        StringParser parser = new StringParser(account);
                        string document = parser.GetParamValue("number");
                        // A non-empty series is put before the number. For example, series "4500"
                        // and number "123456" give "4500 123456".
                        if (!String.IsNullOrEmpty(parser.GetParamValue("series")))
                        {
                            document = parser.GetParamValue("series") + " " + document;
                        }
                        item.Content = string.Format("{0}. {1} {2} {3} [{4}] -> {5} {6} {7}, {8} {9}.",
                            parser.GetParamValue("phonenumber"),
                            parser.GetParamValue("lastName"),
                            parser.GetParamValue("firstName"),
                            parser.GetParamValue("middleName"),
                            document,
                            parser.GetParamValue("BeneficiaryLastName"),
                            parser.GetParamValue("BeneficiaryFirstName"),
                            parser.GetParamValue("BeneficiaryMiddleName"),
                            parser.GetParamValue("Amount"),
                            parser.GetParamValue("WithdrawCurrency")
                            );
                        // The raw result string is kept in Tag so Confirm can return it unchanged.
                        item.Tag = account;
                        AccounList.Items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void confirmButton_Click(object sender, RoutedEventArgs e)
        {
            // The first selected item wins, and Confirm closes the window even when none is
            // selected.
            foreach (System.Windows.Controls.ListBoxItem item in AccounList.Items)
            {
                if (item.IsSelected)
                {
                    _account = (string)item.Tag;
                    break;
                }
            }
            this.Close();
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
