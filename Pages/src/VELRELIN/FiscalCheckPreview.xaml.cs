using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Данные платежа перед фискальным чеком
    /// </summary>
    public partial class FiscalCheckPreview : Page, INavigationPage, IFiscalCheckPreviewPage, IDisposable
    {
        public FiscalCheckPreview()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.FiscalCheckPreview);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private string accountNumber;
        private int currentSumm;

        public string AccountNumber
        {
            get { return accountNumber; }
            set
            {
                accountNumber = value;
                numberText.Text = value;
            }
        }

        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                sumText.Text = "Сумма: " + currentSumm + " руб.";
            }
        }

        public int CurrentSummEPM { get; set; }

        public void SetTimeOnPage(int seconds)
        {
            infoText.Text = "Осталось секунд: " + seconds;
        }

        public void Dispose()
        {
        }
    }
}
