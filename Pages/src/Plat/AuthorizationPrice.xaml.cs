using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Онлайн-проверка номера с суммой к оплате (Plat_AuthorizationPrice)
    /// </summary>
    public partial class AuthorizationPrice : Page, INavigationPage, ICheckNumberPricePage
    {
        public AuthorizationPrice()
        {
            InitializeComponent();
            infoText.Text = "Идет проверка номера...";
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

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Next());
        }

        /// <summary>Состояние обращается к странице и из рабочих потоков</summary>
        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        public void SetNumber(string number)
        {
            OnUi(() => numberText.Text = number);
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            OnUi(() => providerText.Text = provider != null ? provider.Label : string.Empty);
        }

        /// <summary>Ответ проверки: наибольшая сумма к оплате; isCorrectAmount - сумма платежа уменьшена до нее</summary>
        public void SetResultAuthorization(bool result, string message, decimal maxValue, bool isCorrectAmount)
        {
            OnUi(() =>
            {
                if (result)
                {
                    infoText.Text = string.IsNullOrEmpty(message) ? "Проверка пройдена" : message;
                    sumText.Text = maxValue > 0 ? "К оплате не более: " + maxValue.ToString("0.00") + (isCorrectAmount ? " (сумма исправлена)" : string.Empty) : string.Empty;
                }
                else
                {
                    infoText.Text = string.IsNullOrEmpty(message) ? "Номер не прошел проверку" : message;
                    sumText.Text = string.Empty;
                }
                nextButton.Visibility = result ? Visibility.Visible : Visibility.Hidden;
            });
        }
    }
}
