using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Оферта и данные агента; отказ от SMS-рассылки и печать текста
    /// </summary>
    public partial class Offer : Page, INavigationPage, IOfferPage, IDisposable
    {
        public Offer()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Offer);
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

        private string phone = string.Empty;

        public event Action<string> onSmsDenyClick;

        /// <summary>Текст для печати на принтере терминала</summary>
        public event Action<string> onArendaPrintText;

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

        private void printButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onArendaPrintText;
            if (handler != null)
                handler(infoText.Text);
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }
    }
}
