using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Ввод номера мобильного телефона с определением оператора (Plat_MobileEnterNumber)
    /// </summary>
    public partial class MobileKeyboard : Page, INavigationPage, IEnterNumberMobilePage, IDisposable
    {
        public MobileKeyboard()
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
            RaiseNavigation(new UI.PlatNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
        }

        /// <summary>Состояние обращается к странице и из рабочих потоков</summary>
        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private pelranix.MenuItem provider;
        private string accountNumber = string.Empty;
        private bool numberEnteredRaised;
        private bool recognized;
        private bool canChangeProvider;

        /// <summary>Номер набран полностью: состояние определяет по нему оператора</summary>
        public event Action onNumberEntered;

        /// <summary>Набранный номер телефона</summary>
        public string AccountNumber
        {
            get { return accountNumber; }
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            OnUi(() =>
            {
                this.provider = provider;
                providerText.Text = provider != null ? provider.Label : string.Empty;
            });
        }

        /// <summary>Длина номера: MaxLength провайдера, для группы мобильных - 10 цифр</summary>
        private int MaxLength
        {
            get
            {
                var item = provider as pelranix.ProviderItem;
                return item != null && item.MaxLength > 0 ? item.MaxLength : 10;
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
            else if (accountNumber.Length < MaxLength)
                accountNumber += key;
            numberEnteredRaised = false;
            recognized = false;
            canChangeProvider = false;
            infoText.Text = string.Empty;
            ShowNumber();
            if (accountNumber.Length == MaxLength)
                RaiseNumberEntered();
        }

        /// <summary>"Далее" видна после определения оператора, выбор оператора - когда его можно сменить</summary>
        private void ShowNumber()
        {
            numberText.Text = accountNumber;
            var complete = accountNumber.Length == MaxLength;
            nextButton.Visibility = complete && recognized ? Visibility.Visible : Visibility.Hidden;
            choiseButton.Visibility = complete && canChangeProvider ? Visibility.Visible : Visibility.Collapsed;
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
            RaiseNavigation(new UI.PlatNavigationButton_Next());
        }

        private void choiseButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_HandleMobileProviderChoise());
        }

        /// <summary>Оператор, определенный по номеру (null - не определен)</summary>
        public void SetNumberInformation(pelranix.ProviderItem provider)
        {
            OnUi(() =>
            {
                infoText.Text = provider != null ? "Оператор: " + provider.Label : "Оператор не определен";
            });
        }

        public void SetResultRecognize(bool result)
        {
            OnUi(() =>
            {
                recognized = true;
                if (!result)
                    infoText.Text = "Оператор не определен, выберите его";
                ShowNumber();
            });
        }

        public void SetChangeNumberInfo(bool changed)
        {
            OnUi(() =>
            {
                canChangeProvider = changed;
                ShowNumber();
            });
        }

        public void Dispose()
        {
            keyboard.onKeyboardClick -= keyboard_onKeyboardClick;
            keyboard.Dispose();
        }
    }
}
