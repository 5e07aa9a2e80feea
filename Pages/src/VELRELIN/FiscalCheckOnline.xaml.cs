using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Платеж принят, запрошен фискальный чек
    /// </summary>
    public partial class FiscalCheckOnline : Page, INavigationPage, IFiscalCheckOnlinePage, IPaymentAcceptPage
    {
        public FiscalCheckOnline()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.FiscalCheckOnline);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private bool isAccountShow = true;

        /// <summary>Показывать ли номер счета</summary>
        public bool IsAccountShow
        {
            get { return isAccountShow; }
            set
            {
                isAccountShow = value;
                numberText.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void SetFiscalCheckRequestResult(bool result)
        {
            // вызывается и из рабочего потока состояния
            Dispatcher.Invoke(new Action(() =>
            {
                titleText.Text = result ? "Чек получен" : "Чек не получен";
            }));
        }

        private int currentSumm;
        private decimal amountToSumm;
        private string checkText;

        public int CurrentSummEPM { get; set; }

        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                sumText.Text = "Внесено: " + currentSumm + " руб.";
            }
        }

        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                amountText.Text = "Зачислено: " + amountToSumm.ToString("0.00") + " руб.";
            }
        }

        /// <summary>Текст чека</summary>
        public string CheckText
        {
            get { return checkText; }
            set
            {
                checkText = value;
                infoText.Text = value;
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
    }
}
