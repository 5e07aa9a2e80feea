using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Common
{
    /// <summary>
    /// Сведения об агенте и отказ от SMS-рассылки
    /// </summary>
    public partial class AboutPage : Page, IOfferPage, INavigationPage, IDisposable
    {
        public AboutPage()
        {
            InitializeComponent();
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.SollaTroNavigationButton_Back());
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.SollaTroNavigationButton_Menu());
        }

        private string phone = string.Empty;

        public event Action<string> onSmsDenyClick;

        public void setTerminalInfo(pelranix.SerializableDictionary<string, string> terminalInfo)
        {
            var text = new System.Text.StringBuilder();
            foreach (var pair in terminalInfo)
                text.Append(pair.Key).Append(": ").AppendLine(pair.Value);
            infoText.Text = text.ToString();
        }

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "clr")
                phone = string.Empty;
            else if (key == "arr")
            {
                if (phone.Length > 0)
                    phone = phone.Substring(0, phone.Length - 1);
            }
            else if (phone.Length < 10)
                phone += key;
            numberText.Text = "Телефон: " + phone;
        }

        private void smsDenyButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSmsDenyClick;
            if (handler != null && phone.Length == 10)
                handler(phone);
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }
    }
}
