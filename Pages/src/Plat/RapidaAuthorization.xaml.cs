using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Проверка номера с суммой к оплате (Plat_RapidaAuthorization)
    /// </summary>
    public partial class RapidaAuthorization : Page, INavigationPage, ICheckNumberTourPage, ICurrentOperationInformation
    {
        public RapidaAuthorization()
        {
            InitializeComponent();
            infoText.Text = "Идет проверка номера...";
            nextButton.Visibility = Visibility.Hidden;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Next());
        }

        /// <summary>Состояние обращается к странице и из рабочих потоков</summary>
        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private string number = string.Empty;

        public void SetNumber(string number)
        {
            OnUi(() =>
            {
                this.number = number ?? string.Empty;
                numberText.Text = this.number;
            });
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            OnUi(() => providerText.Text = provider != null ? provider.Label : string.Empty);
        }

        /// <summary>Ответ проверки: сумма к оплате, задолженность и прочие поля</summary>
        public void SetResultAuthorization(bool isChecked, bool result, int amount, decimal debt, Dictionary<string, string> otherDebtFields, string message)
        {
            OnUi(() =>
            {
                if (!isChecked || !result)
                {
                    infoText.Text = string.IsNullOrEmpty(message) ? "Номер не найден" : message;
                    sumText.Text = string.Empty;
                    nextButton.Visibility = Visibility.Hidden;
                    return;
                }
                var text = new System.Text.StringBuilder(message ?? string.Empty);
                if (otherDebtFields != null)
                    foreach (var field in otherDebtFields)
                        text.AppendLine().Append(field.Key).Append(": ").Append(field.Value);
                infoText.Text = text.ToString();
                sumText.Text = "К оплате: " + amount + " руб." + (debt != 0 ? " Задолженность: " + debt.ToString("0.00") + " руб." : string.Empty);
                nextButton.Visibility = Visibility.Visible;
            });
        }

        /// <summary>Проверенный номер, по которому идет платеж</summary>
        public string FixedAccountNumber
        {
            get { return number; }
        }
    }
}
