using System;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;

namespace Pages.RenneBex
{
    /// <summary>
    /// Регистрация пользователя RenneBex по телефону (RenneBex_Register)
    /// </summary>
    public partial class Register : Page, IRenneBexAuthorizePage, IDisposable
    {
        public Register()
        {
            InitializeComponent();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            ShowFields();
        }

        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        private void PhoneField_Click(object sender, RoutedEventArgs e)
        {
            passwordSelected = false;
            ShowFields();
        }

        public event Action onBackButtonClick;

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onBackButtonClick;
            if (handler != null)
                handler();
        }

        public event Action onNextButtonClick;

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNextButtonClick;
            if (handler != null)
                handler();
        }

        private string phoneNumber = string.Empty;
        private string password = string.Empty;
        private bool passwordSelected;

        /// <summary>Номер телефона пользователя</summary>
        public string PhoneNumber
        {
            get { return phoneNumber; }
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            if (passwordSelected)
                password = PageInput.Apply(password, key, 10);
            else
                phoneNumber = PageInput.Apply(phoneNumber, key, 11);
            ShowFields();
        }

        private void ShowFields()
        {
            PhoneField.Content = (passwordSelected ? "" : "> ") + "Телефон: " + phoneNumber;
        }

        /// <summary>Итог запроса к серверу; вызывается из рабочего потока</summary>
        public void ShowResult(bool result, string message)
        {
            OnUi(() => ResultText.Text = message ?? string.Empty);
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}
