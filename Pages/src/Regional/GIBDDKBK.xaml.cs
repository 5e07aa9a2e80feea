using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Ввод номера по получателю GIBDDKBK (Regional_IndividualEnterNumber)
    /// </summary>
    public partial class GIBDDKBK : Page, INavigationPage, IEnterNumberIndividualPage, IDisposable
    {
        public GIBDDKBK()
        {
            InitializeComponent();
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
            ShowNumber();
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

        private pelranix.MenuItem provider;
        private string accountNumber = string.Empty;
        private bool numberEnteredRaised;

        /// <summary>Номер набран до длины провайдера или нажата кнопка "Далее"</summary>
        public event Action onNumberEntered;

        /// <summary>Набранный номер</summary>
        public string AccountNumber
        {
            get { return accountNumber; }
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            this.provider = provider;
            providerText.Text = provider != null ? provider.Label : string.Empty;
            var item = provider as pelranix.ProviderItem;
            infoText.Text = item != null ? item.TopText : string.Empty;
            ShowNumber();
        }

        /// <summary>Наибольшая длина номера по провайдеру; 0 - без ограничения</summary>
        private int MaxLength
        {
            get
            {
                var item = provider as pelranix.ProviderItem;
                return item != null ? item.MaxLength : 0;
            }
        }

        /// <summary>Наименьшая длина номера по провайдеру, не меньше одного знака</summary>
        private int MinLength
        {
            get
            {
                var item = provider as pelranix.ProviderItem;
                return item != null && item.MinLength > 0 ? item.MinLength : 1;
            }
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "clr")
                accountNumber = string.Empty;
            else if (key == "arr")
            {
                if (accountNumber.Length > 0)
                    accountNumber = accountNumber.Substring(0, accountNumber.Length - 1);
            }
            else if (MaxLength <= 0 || accountNumber.Length < MaxLength)
                accountNumber += key;
            numberEnteredRaised = false;
            ShowNumber();
            if (MaxLength > 0 && accountNumber.Length == MaxLength)
                RaiseNumberEntered();
        }

        /// <summary>Кнопка "Далее" видна, когда номер не короче наименьшей длины</summary>
        private void ShowNumber()
        {
            numberText.Text = accountNumber;
            nextButton.Visibility = accountNumber.Length >= MinLength ? Visibility.Visible : Visibility.Hidden;
        }

        private void RaiseNumberEntered()
        {
            if (numberEnteredRaised)
                return;
            numberEnteredRaised = true;
            var handler = onNumberEntered;
            if (handler != null)
                handler();
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNumberEntered();
            RaiseNavigation(new UI.VELRELINNavigationButton_Next());
        }

        /// <summary>Показывает ранее набранный номер, его можно исправить</summary>
        public void SetNumber(string number)
        {
            accountNumber = number ?? string.Empty;
            numberEnteredRaised = false;
            ShowNumber();
        }

        public void Dispose()
        {
            keyboard.onKeyboardClick -= keyboard_onKeyboardClick;
            keyboard.Dispose();
        }
    }
}
