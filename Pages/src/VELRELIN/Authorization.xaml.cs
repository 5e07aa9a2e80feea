using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Онлайн-проверка номера у провайдера с дополнительными данными платежа
    /// </summary>
    public partial class Authorization : Page, INavigationPage, ICheckNumberPage
    {
        public Authorization()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.OnLineAuth);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            letters.KeyboardClick += letters_KeyboardClick;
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

        /// <summary>Дополнительные данные к номеру (ФИО, сумма, договор), их набирают на клавиатуре</summary>
        public string ExtAccountNumber
        {
            get { return extText.Text; }
            set { extText.Text = value; }
        }

        private void letters_KeyboardClick(string key)
        {
            if (key != "enter")
                extText.Text += key;
        }

        private void eraseButton_Click(object sender, RoutedEventArgs e)
        {
            if (extText.Text.Length > 0)
                extText.Text = extText.Text.Substring(0, extText.Text.Length - 1);
        }
    }
}
