using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Онлайн-проверка номера у получателя (Regional_Authorization)
    /// </summary>
    public partial class Authorization : Page, INavigationPage, ICheckNumberPage
    {
        public Authorization()
        {
            InitializeComponent();
            infoText.Text = "Идет проверка номера...";
            ShowNext();
            letters.KeyboardClick += letters_KeyboardClick;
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
            RaiseNavigation(new UI.VELRELINNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Menu());
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Next());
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

        /// <summary>Ответ онлайн-проверки</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            OnUi(() =>
            {
                checkPassed = result;
                if (result)
                    infoText.Text = string.IsNullOrEmpty(message) ? "Проверка пройдена" : message;
                else
                    infoText.Text = string.IsNullOrEmpty(message) ? "Номер не прошел проверку" : message;
                ShowNext();
            });
        }

        /// <summary>Дополнительные данные к номеру (ФИО, сумма), их набирают на клавиатуре</summary>
        public string ExtAccountNumber
        {
            get { return extText.Text; }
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

        private void ShowNext()
        {
            nextButton.Visibility = checkPassed ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
