using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Внесение денег с показом комиссии и оплатой юридической поддержки
    /// </summary>
    public partial class EnterSummEx : Page, INavigationPage, IEnterSummPage, ILegalSupportPayPage, IEnterSummAdvancedPage
    {
        public EnterSummEx()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Enter_Summ);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private int currentSumm;

        public event Action onCommissionButtonClick;

        public decimal MinPaymentSumm { get; set; }

        public decimal MaxPaymentSumm { get; set; }

        public int CurrentSummEPM { get; set; }

        /// <summary>Внесенная сумма</summary>
        public int CurrenSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                sumText.Text = "Внесено: " + currentSumm + " руб. (от " + MinPaymentSumm.ToString("0") + " до " + MaxPaymentSumm.ToString("0") + ")";
            }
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
            if (descriptions == null)
                return;
            var text = new System.Text.StringBuilder();
            foreach (var description in descriptions)
                text.AppendLine(description.PaymentSummExists ? description.Ps + ": " + description.Description : description.Description);
            commissionText.Text = text.ToString();
        }

        public void SetPrinterText(string text)
        {
            infoText.Text = text;
        }

        private void commissionButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onCommissionButtonClick;
            if (handler != null)
                handler();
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

        /// <summary>Оплата с юридической поддержкой: панель показывает обе кнопки оплаты</summary>
        public void SetLegalSupport()
        {
            navigationPanel.PrepareView(UI.EnumPageType.LegalSupportPay);
        }
    }
}
