using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;
using UI;
using devices.PinPad;
using pelranix;

namespace Pages.PinPadTheme
{
    /// <summary>
    /// Оферта PinPad (PinPad_Offer)
    /// </summary>
    public partial class Offer : Page, INavigationPage, IOfferPage, IPinPadPage
    {
        public Offer()
        {
            InitializeComponent();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Back());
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

        private void SmsDenyButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseSmsDeny();
        }

        private string phoneNumber = string.Empty;

        public event Action<string> onSmsDenyClick;

        /// <summary>Сведения об агенте и терминале</summary>
        public void setTerminalInfo(SerializableDictionary<string, string> terminalInfo)
        {
            TerminalInfoText.Text = terminalInfo == null
                ? string.Empty
                : string.Join(Environment.NewLine, terminalInfo.Select(pair => pair.Key + ": " + pair.Value));
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            phoneNumber = PageInput.Apply(phoneNumber, key, 15);
            PhoneNumberText.Text = phoneNumber.Length > 0 ? phoneNumber : " ";
        }

        private void RaiseSmsDeny()
        {
            var handler = onSmsDenyClick;
            if (phoneNumber.Length > 0 && handler != null)
                handler(phoneNumber);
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
            if (key == PinPadKeys.Btn_Enter)
            {
                RaiseSmsDeny();
                return;
            }
            if (key == PinPadKeys.Btn_Cancel)
            {
                OnNavigation(new PinPadNavigationButton_Back());
                return;
            }
        }
    }
}
