using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;
using UI;
using pelranix;

namespace Pages.TM
{
    /// <summary>
    /// Оферта (Tenge_OfferPage)
    /// </summary>
    public partial class Offer : Page, INavigationPage, IOfferPage, ISupportVisualizePage
    {
        public Offer()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Offer);
            NavigationPanel.onNavigationButtonClick += NavigationPanel_onNavigationButtonClick;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationPanel_onNavigationButtonClick(NavigationButton button)
        {
            OnNavigation(button);
        }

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

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
