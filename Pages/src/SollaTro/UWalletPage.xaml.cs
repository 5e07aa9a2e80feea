using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Номер кошелька (телефон) для пополнения кошелька, получатель 4205 (SollaTroIndividualProvider)
    /// </summary>
    public partial class UWalletPage : Page, INavigationPage, IEnterNumberPage, ISupportVisualizePage, IDisposable
    {
        public UWalletPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            NextButton.Tag = new SollaTroNavigationButton_Next();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            NextButton.Visibility = Visibility.Hidden;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
        }

        private void OnNavigation(NavigationButton button)
        {
            if (button is SollaTroNavigationButton_Next)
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
        private int maxLength = 10;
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
                OnNavigation(new SollaTroNavigationButton_Next());
                return;
            }
            accountNumber = PageInput.Apply(accountNumber, key, maxLength);
            numberEnteredRaised = false;
            NumberText.Text = accountNumber.Length > 0 ? accountNumber : " ";
            NextButton.Visibility = accountNumber.Length > 0 && accountNumber.Length >= minLength ? Visibility.Visible : Visibility.Hidden;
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
