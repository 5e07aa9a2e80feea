using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.SmartSafe
{
    /// <summary>
    /// Деньги приняты в сейф (SmartSafe_PaymentAccept)
    /// </summary>
    public partial class Accept : Page, IPaymentAcceptPage
    {
        public Accept()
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
    }
}
