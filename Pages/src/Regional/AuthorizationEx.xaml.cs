using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Онлайн-проверка номера и ввод суммы платежа (Regional_AuthorizationEx)
    /// </summary>
    public partial class AuthorizationEx : Page, INavigationPage, ICheckNumberPage, IDisposable
    {
        public AuthorizationEx()
        {
            InitializeComponent();
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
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

        private string sumText = string.Empty;

        /// <summary>Сумма, которую плательщик набрал на клавиатуре</summary>
        public decimal TotalUserSum
        {
            get { return sumText.Length > 0 ? decimal.Parse(sumText) : 0m; }
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "clr")
                sumText = string.Empty;
            else if (key == "arr")
            {
                if (sumText.Length > 0)
                    sumText = sumText.Substring(0, sumText.Length - 1);
            }
            else if (sumText.Length < 6 && !(sumText.Length == 0 && key == "0"))
                sumText += key;
            sumInput.Text = "Сумма: " + sumText + " руб.";
            ShowNext();
        }

        /// <summary>"Далее" видна после успешной проверки и набора суммы</summary>
        private void ShowNext()
        {
            nextButton.Visibility = checkPassed && TotalUserSum > 0 ? Visibility.Visible : Visibility.Hidden;
        }

        public void Dispose()
        {
            keyboard.onKeyboardClick -= keyboard_onKeyboardClick;
            keyboard.Dispose();
        }
    }
}
