using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.FairPlay.Helpers;

namespace Pages.Banner.FairPlay
{
    /// <summary>
    /// Регистрация FairPlay выполнена (FairPlay_Success)
    /// </summary>
    public partial class SuccessPage : Page
    {
        public SuccessPage()
        {
            InitializeComponent();
            AntivirusButton.Tag = FPControlButton.Antivirus;
            FinishButton.Tag = FPControlButton.Finish;
        }

        public SuccessPage(string account)
            : this()
        {
            AccountText.Text = "Номер счёта: " + account;
        }

        public event Action<FPControlButton> onControlButtonClick;

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            OnControlButton((FPControlButton)((Button)sender).Tag);
        }

        private void OnControlButton(FPControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }
    }
}
