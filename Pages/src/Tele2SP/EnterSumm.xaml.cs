using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;
using System.Collections.Generic;
using System.Linq;
using Comissions;
using pelranix;

namespace Pages.Tele2SP
{
    /// <summary>Оплата номера или модема</summary>
    public partial class EnterSumm : Page, IEnterSummPage
    {
        public event Action<ControlButton> onControlButtonClick;

        public EnterSumm()
        {
            InitializeComponent();
            payText.Text = "К оплате: " + GlobalValuesTele2SP.SummToPay;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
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

        public void SetSumm(decimal summ)
        {
            summText.Text = "Внесено: " + summ;
        }

        public void SetMobileSumm(decimal summ)
        {
            mobileText.Text = "На телефон: " + summ;
        }
    }
}
