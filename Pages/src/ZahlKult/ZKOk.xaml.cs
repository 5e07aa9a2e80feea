using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;

namespace Pages.ZahlKult
{
    /// <summary>
    /// Платёж принят ZK (ZK_PaymentAccept)
    /// </summary>
    public partial class ZKOk : Page, INavigationPage, IPaymentAcceptPage
    {
        public ZKOk()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Payment_Accept);
            NavigationPanel.LeftButtonVisibility = Visibility.Hidden;
            NavigationPanel.RightButtonVisibility = Visibility.Hidden;
            NavigationPanel.onNavigationButtonClick += NavigationPanel_onNavigationButtonClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationPanel_onNavigationButtonClick(NavigationButton button)
        {
            OnNavigation(button);
        }

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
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

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
