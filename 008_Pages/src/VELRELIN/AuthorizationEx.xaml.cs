using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Онлайн-проверка номера с суммой задолженности
    /// </summary>
    public partial class AuthorizationEx : Page, INavigationPage, ICheckNumberPage
    {
        public AuthorizationEx()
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

        public void SetProvider(pelranix.ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetResultAuthorization(bool result, string message)
        {
            // вызывается и из рабочего потока состояния
            Dispatcher.Invoke(new Action(() =>
            {
                infoText.Text = result ? (string.IsNullOrEmpty(message) ? "Проверка пройдена" : message) : "Ошибка проверки: " + message;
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

        /// <summary>Номер, уточненный проверкой (пусто, если не уточнялся)</summary>
        public string ExtAccountNumber { get; set; }

        /// <summary>Сумма, которую назвал пользователь</summary>
        public decimal TotalUserSum { get; set; }
    }
}
