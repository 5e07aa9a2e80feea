using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Ввод номера телефона и документа
    /// </summary>
    public partial class PhoneAndDocument : Page, INavigationPage, IEnterNumberIndividualPage, IDisposable
    {
        public PhoneAndDocument()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Enter_Number);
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

        private pelranix.MenuItem provider;
        private string accountNumber = string.Empty;

        /// <summary>Номер набран до длины, заданной провайдером</summary>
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
            ShowNextButton();
        }

        /// <summary>Кнопка «Вперед» видна, когда номер не короче MinLength провайдера</summary>
        private void ShowNextButton()
        {
            var item = provider as pelranix.ProviderItem;
            int minLength = item != null && item.MinLength > 0 ? item.MinLength : MaxLength;
            bool complete = accountNumber.Length >= minLength;
            navigationPanel.RightButtonVisibility = complete ? Visibility.Visible : Visibility.Hidden;
            navigationPanel.RightEmptyButtonVisibility = complete ? Visibility.Hidden : Visibility.Visible;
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
            {
                accountNumber += key;
                if (accountNumber.Length == MaxLength)
                {
                    numberText.Text = accountNumber;
                    ShowNextButton();
                    var handler = onNumberEntered;
                    if (handler != null)
                        handler();
                    return;
                }
            }
            numberText.Text = accountNumber;
            ShowNextButton();
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }

        /// <summary>Показывает ранее набранный номер, его можно дополнить</summary>
        public void SetNumber(string number)
        {
            accountNumber = number ?? string.Empty;
            numberText.Text = accountNumber;
            ShowNextButton();
        }
    }
}
