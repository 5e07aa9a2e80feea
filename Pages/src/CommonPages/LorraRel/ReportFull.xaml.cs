using System;
using System.Windows;
using System.Windows.Controls;
using ClientServer.LorraRel;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Отчет об операциях кошелька</summary>
    public partial class ReportFull : Page, IValnoRenRequestPage, IValnoRenHomePage
    {
        public event Action onBackButtonClick;
        public event Action onCenterButtonClick;
        public event Action onNextButtonClick;

        public ReportFull()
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

        public event Action<int> onReportButtonClick;

        public void SetReport(ReportRow[] rows)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() =>
            {
                reportList.Items.Clear();
                if (rows == null)
                    return;
                foreach (var row in rows)
                    reportList.Items.Add(row.Date.ToString("dd.MM.yyyy HH:mm") + "  " + row.ProviderName + "  " + row.PaymentSumm + " / " + row.WriteOffSumm);
            }));
        }

        void Report_Click(object sender, RoutedEventArgs e)
        {
            var handler = onReportButtonClick;
            if (handler != null)
                handler(int.Parse((string)((Button)sender).Tag));
        }
    }
}
