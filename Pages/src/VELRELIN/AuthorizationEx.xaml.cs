using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Онлайн-проверка счета: данные счета от провайдера и сумма, которую вводит пользователь
    /// </summary>
    public partial class AuthorizationEx : Page, INavigationPage, ICheckNumberPage, IDisposable
    {
        public AuthorizationEx()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.OnLineAuth);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private bool checkResult;
        private string resultMessage;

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
            checkResult = result;
            resultMessage = message;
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

        private string userSum = string.Empty;

        /// <summary>Данные счета, которые вернула успешная проверка</summary>
        public string ExtAccountNumber
        {
            get { return checkResult ? resultMessage : null; }
        }

        /// <summary>Сумма, которую набрал пользователь</summary>
        public decimal TotalUserSum
        {
            get { return userSum.Length > 0 ? decimal.Parse(userSum) : 0; }
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "clr")
                userSum = string.Empty;
            else if (key == "arr")
            {
                if (userSum.Length > 0)
                    userSum = userSum.Substring(0, userSum.Length - 1);
            }
            else if (userSum.Length < 6)
                userSum += key;
            userSumText.Text = userSum;
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }
    }
}
