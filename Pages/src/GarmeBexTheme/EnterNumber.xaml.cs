using System;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.GarmeBexTheme
{
    /// <summary>
    /// Ввод номера GarmeBex (GarmeBex_EnterNumber); Provider - оператор выбранного получателя (1 - TMCELL, 2 - OBMENO)
    /// </summary>
    public partial class EnterNumber : Page, INavigationPage, IEnterNumberPage, IDisposable
    {
        public EnterNumber()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Enter_Number);
            NavigationPanel.onNavigationButtonClick += NavigationPanel_onNavigationButtonClick;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            ShowNext(false);
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationPanel_onNavigationButtonClick(NavigationButton button)
        {
            OnNavigation(button);
        }

        private void OnNavigation(NavigationButton button)
        {
            if (button is VELRELINNavigationButton_Next)
            {
                if (accountNumber.Length == 0)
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

        private void EraseButton_Click(object sender, RoutedEventArgs e)
        {
            Keyboard_onKeyboardClick(PageInput.Backspace);
        }

        private string accountNumber = string.Empty;
        private int minLength;
        private int maxLength;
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
            minLength = item != null ? item.MinLength : 0;
            maxLength = item != null ? item.MaxLength : 0;
            int visId;
            Provider = item != null && int.TryParse(item.Service_Id, out visId) ? visId : 0;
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
            ShowNext(accountNumber.Length > 0 && accountNumber.Length >= minLength);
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

        /// <summary>Оператор получателя: его Service_Id (1 - TMCELL, 2 - OBMENO)</summary>
        public int Provider { get; private set; }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}
