using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using Pages.Banner.FairPlay.Helpers;

namespace Pages.Banner.FairPlay
{
    /// <summary>
    /// Ожидание ответа регистрации FairPlay (FairPlay_Wait)
    /// </summary>
    public partial class WaitPage : Page, ICheckNumberPage
    {
        public WaitPage()
        {
            InitializeComponent();
            CloseButton.Tag = FPControlButton.Close;
            NextButton.Tag = FPControlButton.Next;
            CloseButton.Visibility = Visibility.Hidden;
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

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>
        /// Ответ регистрации (приходит не из потока страницы): 0 - зарегистрирован (номер счёта в
        /// account=, иначе весь ответ), 1 - сервер отказал номеру, 2 - ответа нет
        /// </summary>
        public void SetResultAuthorization(bool result, string message)
        {
            PageInput.OnPage(this, () =>
            {
                if (result)
                {
                    FPGlobalValues.ErrorCode = 0;
                    FPGlobalValues.Account = PageInput.Value(message, "account") ?? message;
                    MessageText.Text = "Регистрация выполнена";
                }
                else
                {
                    FPGlobalValues.ErrorCode = string.IsNullOrEmpty(message) ? 2 : 1;
                    FPGlobalValues.Account = NumberText.Text;
                    MessageText.Text = "Регистрация не выполнена";
                }
                CloseButton.Visibility = Visibility.Visible;
            });
        }
    }
}
