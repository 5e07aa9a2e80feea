using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Ход операции с кошельком: регистрация, напоминание пароля</summary>
    public partial class WalletCommunication : Page, IValnoRenProcessOperationPage
    {
        public event Action onBackButtonClick;
        public event Action onNextButtonClick;

        public WalletCommunication()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public void SetTitle(string title)
        {
            titleText.Text = title;
        }

        public void SetProccessOperationResult(bool result, string message)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => resultText.Text = (result ? "" : "Ошибка: ") + message));
        }
    }
}
