using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Проверка заказа у туроператора
    /// </summary>
    public partial class TravelAuthorization : Page, INavigationPage, ICheckNumberTourPage, ICurrentOperationInformation
    {
        public TravelAuthorization()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.OnLineAuth);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public void SetResultAuthorization(bool isChecked, bool result, int amount, decimal debt, Dictionary<string, string> otherDebtFields, string message)
        {
            // вызывается и из рабочего потока состояния
            Dispatcher.Invoke(new Action(() =>
            {
                if (!isChecked || !result)
                {
                    infoText.Text = string.IsNullOrEmpty(message) ? "Номер не найден" : message;
                    sumText.Text = string.Empty;
                    ShowButtons(false);
                    return;
                }
                var text = new System.Text.StringBuilder(message);
                if (otherDebtFields != null)
                    foreach (var field in otherDebtFields)
                        text.AppendLine().Append(field.Key).Append(": ").Append(field.Value);
                infoText.Text = text.ToString();
                sumText.Text = "К оплате: " + (debt != 0 ? debt : amount).ToString("0.00") + " руб.";
                ShowButtons(true);
            }));
        }

        /// <summary>«Назад» и «Меню» видны после ответа, «Вперед» - при успешной проверке</summary>
        private void ShowButtons(bool next)
        {
            navigationPanel.LeftButtonVisibility = Visibility.Visible;
            navigationPanel.CenterButtonVisibility = Visibility.Visible;
            navigationPanel.RightButtonVisibility = next ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>Номер заказа, проверенный у туроператора</summary>
        public string FixedAccountNumber
        {
            get { return numberText.Text; }
        }
    }
}
