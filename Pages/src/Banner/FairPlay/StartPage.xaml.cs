using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.FairPlay.Helpers;

namespace Pages.Banner.FairPlay
{
    /// <summary>
    /// Начало регистрации FairPlay (FairPlay_Start)
    /// </summary>
    public partial class StartPage : Page
    {
        public StartPage()
        {
            InitializeComponent();
            MSISDNButton.Tag = FPControlButton.MSISDN;
            accountButton.Tag = FPControlButton.account;
            payButton.Tag = FPControlButton.pay;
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
