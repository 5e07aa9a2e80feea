using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Оферта и данные агента, отказ от SMS-рассылки и печать (Plat_OfferPage)
    /// </summary>
    public partial class Offer : Page, INavigationPage, IOfferPage, IDisposable
    {
        public Offer()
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

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Back());
        }

        private string phone = string.Empty;

        /// <summary>Отказ от SMS-рассылки: номер телефона из 10 цифр</summary>
        public event Action<string> onSmsDenyClick;

        /// <summary>Текст оферты для печати на принтере терминала</summary>
        public event Action<string> onArendaPrintText;

        public void setTerminalInfo(pelranix.SerializableDictionary<string, string> terminalInfo)
        {
            var text = new System.Text.StringBuilder();
            foreach (var pair in terminalInfo)
                text.Append(pair.Key).Append(": ").AppendLine(pair.Value);
            infoText.Text = text.ToString().TrimEnd();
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
            smsDenyButton.Visibility = phone.Length == 10 ? Visibility.Visible : Visibility.Collapsed;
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
                handler(titleText.Text + "\r\n" + infoText.Text + "\r\n");
        }

        public void Dispose()
        {
            keyboard.onKeyboardClick -= keyboard_onKeyboardClick;
            keyboard.Dispose();
        }
    }
}
