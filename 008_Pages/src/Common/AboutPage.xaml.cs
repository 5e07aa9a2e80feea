using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Common
{
    /// <summary>
    /// Сведения об агенте и отказ от SMS (SollaTroAbout)
    /// </summary>
    public partial class AboutPage : Page, INavigationPage, IOfferPage, ISupportVisualizePage
    {
        public AboutPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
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

        private void SmsDeny_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSmsDenyClick;
            if (phoneNumber.Length > 0 && handler != null)
                handler(phoneNumber);
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}
