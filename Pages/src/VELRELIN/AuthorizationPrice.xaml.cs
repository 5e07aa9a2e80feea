using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Онлайн-проверка номера с суммой к оплате
    /// </summary>
    public partial class AuthorizationPrice : Page, INavigationPage, ICheckNumberPricePage
    {
        public AuthorizationPrice()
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

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetResultAuthorization(bool result, string message, decimal maxValue, bool isCorrectAmount)
        {
            // вызывается и из рабочего потока состояния
            Dispatcher.Invoke(new Action(() =>
            {
                infoText.Text = result ? message : "Ошибка проверки: " + message;
                sumText.Text = result ? "К оплате: " + maxValue.ToString("0.00") + " руб." + (isCorrectAmount ? string.Empty : " (сумма неверна)") : string.Empty;
                ShowButtons(result);
            }));
        }

        /// <summary>«Назад» и «Меню» видны после ответа, «Вперед» - при успешной проверке</summary>
        private void ShowButtons(bool next)
        {
            navigationPanel.LeftButtonVisibility = Visibility.Visible;
            navigationPanel.CenterButtonVisibility = Visibility.Visible;
            navigationPanel.RightButtonVisibility = next ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
