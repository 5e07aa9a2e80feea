using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.RenneBex
{
    /// <summary>
    /// Выдача денег RenneBex (RenneBex_Accept): итог выдачи
    /// </summary>
    public partial class Accept : Page, IRenneBexAcceptPage
    {
        public Accept()
        {
            InitializeComponent();
        }

        public event Action onBackButtonClick;

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onBackButtonClick;
            if (handler != null)
                handler();
        }

        public void ShowResult(bool result, string message)
        {
            ResultText.Text = (result ? "" : "Ошибка. ") + (message ?? string.Empty);
        }
    }
}
