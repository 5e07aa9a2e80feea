using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Оплата услуги с баланса кошелька</summary>
    public partial class PayProccess : Page, IValnoRenRequestPage, IValnoRenHomePage
    {
        public event Action onBackButtonClick;
        public event Action onCenterButtonClick;
        public event Action onNextButtonClick;

        public PayProccess()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onCenterButtonClick": handler = onCenterButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public void SetWalletInfo(decimal balance, string phoneNumber)
        {
            walletText.Text = "Кошелек " + phoneNumber + ", баланс: " + balance;
        }

        public void ShowResult(bool result, string message)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => resultText.Text = (result ? "" : "Ошибка: ") + message));
        }
    }
}
