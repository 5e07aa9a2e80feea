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
    /// Онлайн-проверка и код врача (Tenge_AuthorizationClinic)
    /// </summary>
    public partial class AuthorizationClinic : Page, INavigationPage, ICheckNumberPage, ISupportVisualizePage, IDisposable
    {
        public AuthorizationClinic()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.OnLineAuth);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
            NavigationPanel.RightButtonVisibility = Visibility.Hidden;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private bool result;

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>Ответ онлайн-проверки (приходит не из потока страницы)</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            PageInput.OnPage(this, () =>
            {
                this.result = result;
                ShowResult(result, message);
                NavigationPanel.LeftButtonVisibility = Visibility.Visible;
                NavigationPanel.CenterButtonVisibility = Visibility.Visible;
                UpdateNext();
            });
        }

        private void UpdateNext()
        {
            NavigationPanel.RightButtonVisibility = result && code.Length > 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private void ShowResult(bool result, string message)
        {
            ResultText.Text = result ? (string.IsNullOrEmpty(message) ? "Данные подтверждены" : message) : "Данные не подтверждены. " + message;
        }

        private string code = string.Empty;

        /// <summary>Код врача</summary>
        public string doctorCode
        {
            get { return code; }
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            code = PageInput.Apply(code, key, 20);
            CodeText.Text = code.Length > 0 ? code : " ";
            UpdateNext();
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
