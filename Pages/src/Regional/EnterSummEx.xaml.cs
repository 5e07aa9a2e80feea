using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Внесение денег за услугу с заданной суммой (Regional_EnterSummEx)
    /// </summary>
    public partial class EnterSummEx : Page, INavigationPage, IEnterSummPage, ILegalSupportPayPage, IEnterSummAdvancedPage
    {
        public EnterSummEx()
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
            RaiseNavigation(new UI.VELRELINNavigationButton_Pay());
        }

        private void payWithCheckButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_LegalSupportPay(true));
        }

        private void payWithoutCheckButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_LegalSupportPay(false));
        }

        public decimal MinPaymentSumm { get; set; }

        public decimal MaxPaymentSumm { get; set; }

        public int CurrentSummEPM { get; set; }

        private int currentSumm;
        private bool legalSupport;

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
            var canPay = currentSumm > 0;
            payButton.Visibility = canPay && !legalSupport ? Visibility.Visible : Visibility.Collapsed;
            payWithCheckButton.Visibility = payWithoutCheckButton.Visibility = canPay && legalSupport ? Visibility.Visible : Visibility.Collapsed;
            ShowServiceSumm();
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
            ShowServiceSumm();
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

        /// <summary>Оплата с юридической поддержкой: две кнопки оплаты, с чеком и без</summary>
        public void SetLegalSupport()
        {
            legalSupport = true;
            ShowPayButtons();
        }

        private bool showCommissionOnPage = true;

        /// <summary>Показывать ли комиссию на странице</summary>
        public bool ShowCommissionOnPage
        {
            get { return showCommissionOnPage; }
            set
            {
                showCommissionOnPage = value;
                commissionText.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>Сумма услуги и сумма к внесению с комиссией, заданные состоянием до открытия страницы</summary>
        private void ShowServiceSumm()
        {
            var rest = EnterSummExHelper.SummWithComission - currentSumm;
            serviceText.Text = "Сумма услуги: " + EnterSummExHelper.ServiceSumm.ToString("0.00") + " руб. С комиссией: " +
                EnterSummExHelper.SummWithComission.ToString("0.00") + " руб." + (rest > 0 ? " Осталось внести: " + rest.ToString("0.00") + " руб." : string.Empty);
        }
    }
}
