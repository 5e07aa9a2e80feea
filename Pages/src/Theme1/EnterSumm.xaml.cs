using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Theme1
{
    /// <summary>
    /// Внесение денег (NorteRia_EnterSumm)
    /// </summary>
    public partial class EnterSumm : Page, INavigationPage, IEnterSummPage
    {
        public EnterSumm()
        {
            InitializeComponent();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public event Action onCommissionButtonClick;

        private void commissionButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onCommissionButtonClick;
            if (handler != null)
                handler();
        }

        private void payButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Pay());
        }

        public decimal MinPaymentSumm { get; set; }

        public decimal MaxPaymentSumm { get; set; }

        public int CurrentSummEPM { get; set; }

        private int currentSumm;

        /// <summary>Внесенная сумма; оплатить можно, когда внесено больше нуля</summary>
        public int CurrenSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                sumText.Text = "Внесено: " + currentSumm + " руб. (от " + MinPaymentSumm.ToString("0") + " до " + MaxPaymentSumm.ToString("0") + " руб.)";
                ShowPayButtons();
            }
        }

        private void ShowPayButtons()
        {
            payButton.Visibility = currentSumm > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private decimal amountToSumm;

        /// <summary>Сумма к зачислению</summary>
        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                amountText.Text = "К зачислению: " + amountToSumm.ToString("0.00") + " руб.";
            }
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetCommissionInfo(string commission)
        {
            commissionText.Text = commission;
        }

        public void SetCommissionInfo(IList<Comissions.CommissionTextDescription> descriptions)
        {
            if (descriptions == null || descriptions.Count == 0)
                return;
            var text = new System.Text.StringBuilder();
            foreach (var description in descriptions)
            {
                if (description.PaymentSummExists)
                    text.Append(description.Ps).Append(": ");
                text.AppendLine(description.Description);
            }
            commissionText.Text = text.ToString().TrimEnd();
        }

        public void SetPrinterText(string text)
        {
            infoText.Text = text;
        }

    }
}
