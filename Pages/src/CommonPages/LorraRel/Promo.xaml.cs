using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Вход в кошелек: вход, регистрация, пополнение</summary>
    public partial class Promo : Page
    {
        public event Action onBackButtonClick;
        public event Action onLoginButtonClick;
        public event Action onRegisterButtonClick;
        public event Action onPayButtonClick;
        public event Action onNextButtonClick;

        public Promo()
        {
            InitializeComponent();
            infoText.Text = "Оплачивайте услуги с баланса кошелька.";
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onLoginButtonClick": handler = onLoginButtonClick; break;
                case "onRegisterButtonClick": handler = onRegisterButtonClick; break;
                case "onPayButtonClick": handler = onPayButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }
    }
}
