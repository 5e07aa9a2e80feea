using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.SlotLoto
{
    /// <summary>
    /// Вход в игру по телефону и пин-коду из SMS
    /// </summary>
    public partial class Login : Page, IDisposable
    {
        public Login()
        {
            InitializeComponent();
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
            ShowFields();
        }

        public event Action onNextButtonClick;

        public event Action onRuleButtonClick;

        public event Action onExitButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNextButtonClick;
            if (handler != null)
                handler();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onRuleButtonClick;
            if (handler != null)
                handler();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }

        private string phoneNumber = string.Empty;
        private string pinCode = string.Empty;

        /// <summary>Номер телефона набран полностью</summary>
        public event Action onNumberEnteredInFirstTime;

        public event Action onSendSMSButtonClick;

        /// <summary>Номер телефона (10 цифр)</summary>
        public string PhoneNumber
        {
            get { return phoneNumber; }
        }

        public string PinCode
        {
            get { return pinCode; }
        }

        public void SetInfoLabelText(string text)
        {
            infoText.Text = text;
        }

        public void SetNExtButtunVisibility(Visibility visibility)
        {
            button0.Visibility = visibility;
        }

        /// <summary>Запрос пин-кода; состояние вызывает его и само для нового номера</summary>
        public void sendPasswordBtn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (phoneNumber.Length < 10)
            {
                infoText.Text = "Введите номер телефона";
                return;
            }
            infoText.Text = "Пин-код отправлен по SMS";
            var handler = onSendSMSButtonClick;
            if (handler != null)
                handler();
        }

        private void sendPasswordBtn_Click(object sender, RoutedEventArgs e)
        {
            sendPasswordBtn_MouseDown(sender, null);
        }

        private void ShowFields()
        {
            phoneText.Text = "Телефон: " + phoneNumber;
            pinText.Text = "Пин-код: " + new string('*', pinCode.Length);
        }

        private void keyboard_onKeyboardClick(string key)
        {
            bool phone = phoneField.IsChecked == true;
            var value = phone ? phoneNumber : pinCode;
            int max = phone ? 10 : 6;
            if (key == "clr")
                value = string.Empty;
            else if (key == "arr")
            {
                if (value.Length > 0)
                    value = value.Substring(0, value.Length - 1);
            }
            else if (value.Length < max)
                value += key;
            if (phone)
                phoneNumber = value;
            else
                pinCode = value;
            ShowFields();
            if (phone && key != "clr" && key != "arr" && phoneNumber.Length == max)
            {
                pinField.IsChecked = true;
                var handler = onNumberEnteredInFirstTime;
                if (handler != null)
                    handler();
            }
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }
    }
}
