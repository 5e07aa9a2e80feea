using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Utinet.Helpers;
using pelranix;

namespace Pages.Banner.Utinet
{
    /// <summary>Итог оплаты интернета</summary>
    public partial class ConfirmPage : Page, IPaymentAcceptPage
    {
        public event Action<ControlButton> onControlButtonClick;

        public ConfirmPage()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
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
