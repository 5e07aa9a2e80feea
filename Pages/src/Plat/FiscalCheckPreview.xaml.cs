using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Выбор фискального чека после платежа (Plat_FiscalCheckPreview)
    /// </summary>
    public partial class FiscalCheckPreview : Page, INavigationPage, IFiscalCheckPreviewPage
    {
        public FiscalCheckPreview()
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

        private void fiscalButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_FiscalCheckPreview());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Next());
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
                sumText.Text = "Внесено: " + value + " руб.";
            }
        }

        public int CurrentSummEPM { get; set; }

        /// <summary>Сколько секунд страница ждет выбора</summary>
        public void SetTimeOnPage(int seconds)
        {
            infoText.Text = "Страница закроется через " + seconds + " сек.";
        }
    }
}
