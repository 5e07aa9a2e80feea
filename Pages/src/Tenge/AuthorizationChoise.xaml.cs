using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Tenge
{
    /// <summary>
    /// Онлайн-проверка с выбором одной строки счёта (Tenge_AuthorizationChoise)
    /// </summary>
    public partial class AuthorizationChoise : Page, INavigationPage, ICheckNumberPage, ISupportVisualizePage
    {
        public AuthorizationChoise()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.OnLineAuth);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
            NavigationPanel.RightButtonVisibility = Visibility.Hidden;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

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
                NavigationPanel.LeftButtonVisibility = Visibility.Visible;
                NavigationPanel.CenterButtonVisibility = Visibility.Visible;
                UpdateNext();
            });
        }

        private void UpdateNext()
        {
            NavigationPanel.RightButtonVisibility = result && (chosen != null || LinesPanel.Children.Count == 0) ? Visibility.Visible : Visibility.Hidden;
        }

        private readonly List<InvoiceLine> chosenLines = new List<InvoiceLine>();

        private InvoiceLine chosen;

        /// <summary>Выбранная строка счёта (xml=...;)</summary>
        public string ExtAccountNumber
        {
            get { return chosen != null ? string.Format("xml={0};", InvoiceAnswer.ToXml(new[] { chosen })) : string.Empty; }
        }

        /// <summary>Сумма выбранных строк счёта</summary>
        private decimal TotalUserSum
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
            ResultText.Text = lines.Count > 0 ? "Выберите строку для оплаты" : "Счёт пуст";
            foreach (var line in lines)
            {
                var box = new RadioButton { Content = line.ServiceName + ": " + PageInput.Money(line.Sum), Tag = line, FontSize = 26, Margin = new Thickness(5), GroupName = "Lines" };
                box.Checked += Line_Changed;
                box.Unchecked += Line_Changed;
                LinesPanel.Children.Add(box);
            }
            chosen = null;
            ShowTotal();
        }

        private void Line_Changed(object sender, RoutedEventArgs e)
        {
            chosenLines.Clear();
            foreach (var box in LinesPanel.Children.OfType<System.Windows.Controls.Primitives.ToggleButton>())
                if (box.IsChecked == true)
                    chosenLines.Add((InvoiceLine)box.Tag);
            chosen = chosenLines.FirstOrDefault();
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
