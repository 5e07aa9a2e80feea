/*
 * Page that shows the given message in resultText and closes its host window from the close
 * button; WindowHost must be set before that click, or it throws.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinClient.UI.Update
{
    public partial class ErrorUpdatePage : Page
    {
        public ErrorUpdatePage(string message)
        {
            InitializeComponent();
            resultText.Text = message;
        }

        public Window WindowHost { get; set; }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            WindowHost.Close();
        }
    }
}
