using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.TM
{
    /// <summary>
    /// Платёж принят, вопрос о печати чека TM (TM_PaymentAccept)
    /// </summary>
    public partial class PaymentAccept : Page, IPaymentAcceptPage
    {
        public PaymentAccept()
        {
            InitializeComponent();
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetNumber(string number)
        {
            NumberText.Text = "Номер: " + number;
        }

        private int currentSumm;
        private decimal amountToSumm;

        /// <summary>Внесённая сумма</summary>
        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                SummText.Text = "Внесено: " + value;
            }
        }

        public int CurrentSummEPM { get; set; }

        /// <summary>Зачисленная сумма</summary>
        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                AmountText.Text = "Зачислено: " + value.ToString("0.##");
            }
        }

        /// <summary>Текст чека</summary>
        public string CheckText
        {
            get { return CheckTextBlock.Text; }
            set { CheckTextBlock.Text = value; }
        }

        public event Action onClickYesButton;
        public event Action onClickNoButton;

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onClickYesButton;
            if (handler != null)
                handler();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onClickNoButton;
            if (handler != null)
                handler();
        }
    }
}
