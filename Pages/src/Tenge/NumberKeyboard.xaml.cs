using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Tenge
{
    /// <summary>
    /// Ввод номера счёта Tenge (Tenge_EnterNumber)
    /// </summary>
    public partial class NumberKeyboard : Page, INavigationPage, IEnterNumberPage, ISupportVisualizePage, IDisposable
    {
        public NumberKeyboard()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Enter_Number);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            NavigationPanel.RightButtonVisibility = Visibility.Hidden;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void OnNavigation(NavigationButton button)
        {
            if (button is VELRELINNavigationButton_Next)
            {
                if (accountNumber.Length == 0 || accountNumber.Length < minLength)
                    return;
                RaiseNumberEntered();
            }
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private string accountNumber = string.Empty;
        private int minLength;
        private int maxLength = 0;
        private bool numberEnteredRaised;

        /// <summary>Введённый номер</summary>
        public string AccountNumber
        {
            get { return accountNumber; }
        }

        public event Action onNumberEntered;

        public void SetProvider(MenuItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
            var item = provider as ProviderItem;
            if (item != null)
            {
                minLength = item.MinLength;
                if (item.MaxLength > 0)
                    maxLength = item.MaxLength;
            }
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            if (PageInput.IsEnter(key))
            {
                OnNavigation(new VELRELINNavigationButton_Next());
                return;
            }
            accountNumber = PageInput.Apply(accountNumber, key, maxLength);
            numberEnteredRaised = false;
            NumberText.Text = accountNumber.Length > 0 ? accountNumber : " ";
            NavigationPanel.RightButtonVisibility = accountNumber.Length > 0 && accountNumber.Length >= minLength ? Visibility.Visible : Visibility.Hidden;
            if (maxLength > 0 && accountNumber.Length == maxLength)
                RaiseNumberEntered();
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

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}
