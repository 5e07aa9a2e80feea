using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.FairPlay.Helpers;

namespace Pages.Banner.FairPlay
{
    /// <summary>
    /// Ошибка регистрации FairPlay (FairPaly_Error)
    /// </summary>
    public partial class ErrorPage : Page
    {
        public ErrorPage()
        {
            InitializeComponent();
            HelpButton.Tag = FPControlButton.Help;
            NextButton.Tag = FPControlButton.Next;
        }

        public ErrorPage(bool isWrongNumber, string account)
            : this()
        {
            MessageText.Text = isWrongNumber
                ? "Номер не принят" + (string.IsNullOrEmpty(account) ? string.Empty : ": " + account)
                : "Сервис недоступен, попробуйте позже";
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
