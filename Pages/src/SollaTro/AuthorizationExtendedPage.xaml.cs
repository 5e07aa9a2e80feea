using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Онлайн-проверка со счётом: пользователь отмечает строки к оплате (SollaTroAuthorizationExtended, SollaTroAuthorizationChoice)
    /// </summary>
    public partial class AuthorizationExtendedPage : Page, INavigationPage, ICheckNumberPage, ISupportVisualizePage
    {
        public AuthorizationExtendedPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
            NextButton.Tag = new SollaTroNavigationButton_Next();
            NextButton.Visibility = Visibility.Hidden;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
        }

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private bool result;

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>Ответ онлайн-проверки (приходит не из потока страницы)</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            PageInput.OnPage(this, () =>
            {
                this.result = result;
                ShowResult(result, message);
                UpdateNext();
            });
        }

        private void UpdateNext()
        {
            NextButton.Visibility = result && TotalUserSum > 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private readonly List<InvoiceLine> chosenLines = new List<InvoiceLine>();

        /// <summary>Выбранные строки счёта (xml services/service)</summary>
        public string ExtAccountNumber
        {
            get { return InvoiceAnswer.ToXml(chosenLines); }
        }

        /// <summary>Сумма выбранных строк счёта</summary>
        public decimal TotalUserSum
        {
            get { return chosenLines.Sum(l => l.Sum); }
        }

        private void ShowResult(bool result, string message)
        {
            LinesPanel.Children.Clear();
            chosenLines.Clear();
            if (!result)
            {
                ResultText.Text = "Данные не подтверждены. " + message;
                return;
            }
            var lines = InvoiceAnswer.Parse(message);
            ResultText.Text = lines.Count > 0 ? "Отметьте строки для оплаты" : "Счёт пуст";
            foreach (var line in lines)
            {
                var box = new CheckBox { Content = line.ServiceName + ": " + PageInput.Money(line.Sum), Tag = line, FontSize = 26, Margin = new Thickness(5), IsChecked = true };
                box.Checked += Line_Changed;
                box.Unchecked += Line_Changed;
                LinesPanel.Children.Add(box);
            }
            foreach (var box in LinesPanel.Children.OfType<CheckBox>())
                chosenLines.Add((InvoiceLine)box.Tag);
            ShowTotal();
        }

        private void Line_Changed(object sender, RoutedEventArgs e)
        {
            chosenLines.Clear();
            foreach (var box in LinesPanel.Children.OfType<System.Windows.Controls.Primitives.ToggleButton>())
                if (box.IsChecked == true)
                    chosenLines.Add((InvoiceLine)box.Tag);
            ShowTotal();
            UpdateNext();
        }

        private void ShowTotal()
        {
            TotalText.Text = "Итого: " + PageInput.Money(TotalUserSum);
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}
