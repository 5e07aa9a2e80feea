using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Tenge
{
    /// <summary>
    /// Платёж принят, фискальный чек (Tenge_Fiscal)
    /// </summary>
    public partial class Fiscal : Page, INavigationPage, IPaymentAcceptPage, ISupportVisualizePage
    {
        public Fiscal()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Payment_Accept_EmailCheck);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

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

        private int currentSumm;
        private decimal amountToSumm;
        private string checkText;

        public int CurrentSumm
        {
            get { return currentSumm; }
            set { currentSumm = value; SummText.Text = "Внесено: " + value; }
        }

        public int CurrentSummEPM { get; set; }

        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set { amountToSumm = value; AmountText.Text = "Зачислено: " + PageInput.Money(value); }
        }

        /// <summary>Текст чека</summary>
        public string CheckText
        {
            get { return checkText; }
            set { checkText = value; PageInput.OnPage(this, () => CheckTextBlock.Text = value ?? string.Empty); }
        }

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        /// <summary>Чек напечатан: ожидание снимается, текст чека показывается</summary>
        public void StopWait(string check)
        {
            PageInput.OnPage(this, () =>
            {
                WaitText.Text = "Платёж принят";
                CheckText = check;
            });
        }
    }
}
