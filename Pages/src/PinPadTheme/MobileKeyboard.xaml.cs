using System;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;
using UI;
using devices.PinPad;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.PinPadTheme
{
    /// <summary>
    /// Ввод мобильного номера PinPad (PinPad_MobileKeyboard)
    /// </summary>
    public partial class MobileKeyboard : Page, INavigationPage, IEnterNumberPage, IDisposable, IEnterNumberMobilePage, IPinPadPage
    {
        public MobileKeyboard()
        {
            InitializeComponent();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            ShowNext(false);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Back());
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Next());
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void OnNavigation(NavigationButton button)
        {
            if (button is PinPadNavigationButton_Next)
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
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            if (PageInput.IsEnter(key))
            {
                OnNavigation(new PinPadNavigationButton_Next());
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

        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        private bool recognized;

        /// <summary>Оператор определён по номеру</summary>
        public bool Recognized
        {
            get { return recognized; }
        }

        public void SetNumberInformation(ProviderItem provider)
        {
            OnUi(() => OperatorText.Text = provider != null ? "Оператор: " + provider.Label : "Оператор не определён");
        }

        public void SetResultRecognize(bool result)
        {
            OnUi(() =>
            {
                recognized = result;
                if (!result)
                    OperatorText.Text = "Оператор не определён";
            });
        }

        public void SetChangeNumberInfo(bool changed)
        {
            OnUi(() => OperatorText.Visibility = changed ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>Клавиша PinPad приходит из потока устройства</summary>
        public void PinPadKeyDown(PinPadKeys key)
        {
            Dispatcher.BeginInvoke(new Action(() => OnPinPadKey(key)));
        }

        private void OnPinPadKey(PinPadKeys key)
        {
            if (PageInput.Digit(key) != null)
            {
                Keyboard_onKeyboardClick(PageInput.Digit(key));
                return;
            }
            if (key == PinPadKeys.Btn_Correct)
            {
                Keyboard_onKeyboardClick(PageInput.Backspace);
                return;
            }
            if (key == PinPadKeys.Btn_Cancel)
            {
                OnNavigation(new PinPadNavigationButton_Back());
                return;
            }
            if (key == PinPadKeys.Btn_Enter)
            {
                OnNavigation(new PinPadNavigationButton_Next());
                return;
            }
        }

        private void ShowNext(bool show)
        {
            NextButton.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
        }
    }
}
