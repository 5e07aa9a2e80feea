using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using Pages.Banner.KarTel.Helpers;

namespace Pages.Banner.KarTel
{
    /// <summary>
    /// Номер телефона для смены тарифа КарТел (KarTel_Phone)
    /// </summary>
    public partial class PhonePage : Page, IDisposable
    {
        public PhonePage()
        {
            InitializeComponent();
            OKButton.Tag = ControlButton.OK;
            BackButton.Tag = ControlButton.Back;
            OKButton.Visibility = Visibility.Hidden;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public PhonePage(string tariff)
            : this()
        {
            TariffText.Text = "Новый тариф: " + tariff;
        }

        public event Action<ControlButton> onControlButtonClick;

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            OnControlButton((ControlButton)((Button)sender).Tag);
        }

        private void RaiseControlButton(ControlButton button)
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
            OKButton.Visibility = phone.Length == 10 ? Visibility.Visible : Visibility.Hidden;
        }

        private void OnControlButton(ControlButton button)
        {
            if (button == ControlButton.OK)
                KarTelGlobalValues.Phone = phone;
            RaiseControlButton(button);
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}
