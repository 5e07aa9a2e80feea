using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using Pages.Banner.FairPlay.Helpers;

namespace Pages.Banner.FairPlay
{
    /// <summary>
    /// Номер телефона для регистрации FairPlay (FairPlay_Phone)
    /// </summary>
    public partial class PhonePage : Page, IDisposable
    {
        public PhonePage()
        {
            InitializeComponent();
            RightButton.Tag = FPControlButton.Right;
            LeftButton.Tag = FPControlButton.Left;
            RightButton.Visibility = Visibility.Hidden;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public event Action<FPControlButton> onControlButtonClick;

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            OnControlButton((FPControlButton)((Button)sender).Tag);
        }

        private void RaiseControlButton(FPControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        private string phone = string.Empty;

        /// <summary>Номер телефона: 10 цифр</summary>
        public string Phone
        {
            get { return phone; }
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            phone = PageInput.Apply(phone, key, 10);
            PhoneText.Text = phone.Length > 0 ? phone : " ";
            RightButton.Visibility = phone.Length == 10 ? Visibility.Visible : Visibility.Hidden;
        }

        private void OnControlButton(FPControlButton button)
        {
            if (button == FPControlButton.Right)
                FPGlobalValues.Phone = phone;
            RaiseControlButton(button);
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}
