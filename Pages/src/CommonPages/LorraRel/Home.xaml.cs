using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Кошелек: баланс, оплата, отчет, пополнение</summary>
    public partial class Home : Page, IValnoRenRequestPage, IValnoRenHomePage
    {
        public event Action onBackButtonClick;
        public event Action onServicesButtonClick;
        public event Action onReportsButtonClick;
        public event Action onReplanishButtonClick;
        public event Action onNextButtonClick;

        public Home()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onServicesButtonClick": handler = onServicesButtonClick; break;
                case "onReportsButtonClick": handler = onReportsButtonClick; break;
                case "onReplanishButtonClick": handler = onReplanishButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public void SetWalletInfo(decimal balance, string phoneNumber)
        {
            // вызывается и из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => walletText.Text = "Кошелек " + phoneNumber + ", баланс: " + balance));
        }

        public void ShowResult(bool result, string message)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => resultText.Text = (result ? "" : "Ошибка: ") + message));
        }
    }
}
