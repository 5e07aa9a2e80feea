using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Онлайн-проверка номера у получателя (Plat_Authorization)
    /// </summary>
    public partial class Authorization : Page, INavigationPage, ICheckNumberPage
    {
        public Authorization()
        {
            InitializeComponent();
            infoText.Text = "Идет проверка номера...";
            ShowNext();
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

        public void SetNumber(string number)
        {
            OnUi(() => numberText.Text = number);
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            OnUi(() => providerText.Text = provider != null ? provider.Label : string.Empty);
        }

        private bool checkPassed;

        /// <summary>Ответ онлайн-проверки; при успехе данные ответа уходят в номер платежа</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            OnUi(() =>
            {
                checkPassed = result;
                if (result)
                {
                    ExtAccountNumber = message;
                    infoText.Text = string.IsNullOrEmpty(message) ? "Проверка пройдена" : message;
                }
                else
                    infoText.Text = string.IsNullOrEmpty(message) ? "Номер не прошел проверку" : message;
                ShowNext();
            });
        }

        /// <summary>Данные, полученные при проверке номера (пусто - нет)</summary>
        public string ExtAccountNumber { get; private set; }

        private void ShowNext()
        {
            nextButton.Visibility = checkPassed ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
