using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using Comissions;
using pelranix;

namespace Pages.CommonPages.Qiwi
{
    /// <summary>Пополнение кошелька QIWI</summary>
    public partial class EnterSumm : Page, IEnterSummPage
    {
        public event Action onPayButtonClick;

        public EnterSumm()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onPayButtonClick": handler = onPayButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        int currenSumm;

        public decimal MinPaymentSumm { get; set; }

        public decimal MaxPaymentSumm { get; set; }

        public int CurrenSumm
        {
            get { return currenSumm; }
            set { currenSumm = value; summText.Text = "Внесено: " + value; }
        }

        public int CurrentSummEPM { get; set; }

        public decimal AmountToSumm { get; set; }

        public event Action onCommissionButtonClick;

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetCommissionInfo(string commission)
        {
            commissionText.Text = commission;
        }

        public void SetCommissionInfo(IList<CommissionTextDescription> descriptions)
        {
            commissionText.Text = descriptions == null ? string.Empty : string.Join(Environment.NewLine, descriptions.Select(d => d.Description));
        }

        public void SetPrinterText(string text)
        {
            printerText.Text = text;
        }

        void Commission_Click(object sender, RoutedEventArgs e)
        {
            var handler = onCommissionButtonClick;
            if (handler != null)
                handler();
        }
    }
}
