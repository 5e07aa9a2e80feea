using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.Qiwi
{
    /// <summary>Согласие на пополнение кошелька QIWI</summary>
    public partial class PaymentAgreement : Page
    {
        public event Action onNoButtonClick;
        public event Action onYesButtonClick;

        public PaymentAgreement()
        {
            InitializeComponent();
            infoText.Text = "Деньги будут зачислены на кошелек QIWI по номеру телефона.";
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onNoButtonClick": handler = onNoButtonClick; break;
                case "onYesButtonClick": handler = onYesButtonClick; break;
            }
            if (handler != null)
                handler();
        }
    }
}
