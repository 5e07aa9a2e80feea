using System;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;

namespace Pages.RenneBex
{
    /// <summary>
    /// Вход пользователя RenneBex по телефону и паролю (RenneBex_Login)
    /// </summary>
    public partial class Login : Page, IRenneBexAuthorizePage, IDisposable
    {
        public Login()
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

        private void PasswordField_Click(object sender, RoutedEventArgs e)
        {
            passwordSelected = true;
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

        /// <summary>Пароль пользователя</summary>
        public string Password
        {
            get { return password; }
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
            PasswordField.Content = (passwordSelected ? "> " : "") + "Пароль: " + new string('*', password.Length);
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
