using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Итог пополнения кошелька</summary>
    public partial class PaymentAccept : Page, IPaymentAcceptPage
    {
        public event Action onExitButtonClick;

        public PaymentAccept()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onExitButtonClick": handler = onExitButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        int currentSumm;
        decimal amountToSumm;
        string checkTextValue;

        public int CurrentSumm
        {
            get { return currentSumm; }
            set { currentSumm = value; summText.Text = "Внесено: " + value; }
        }

        public int CurrentSummEPM { get; set; }

        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set { amountToSumm = value; amountText.Text = "К зачислению: " + value; }
        }

        public string CheckText
        {
            get { return checkTextValue; }
            set { checkTextValue = value; checkText.Text = value; }
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }
    }
}
