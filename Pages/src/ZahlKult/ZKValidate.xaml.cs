using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.ZahlKult
{
    /// <summary>
    /// Подтверждение номера ZK (ZK_Validate)
    /// </summary>
    public partial class ZKValidate : Page, INavigationPage, IValidateNumberPage, IPrinterTroublesPage
    {
        public ZKValidate()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Validate_Confirm);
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

        public void SetProvider(MenuItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetNumber(string number)
        {
            NumberText.Text = "Номер: " + number;
        }

        public void SetPrinterTroubles()
        {
            PrinterTroublesText.Visibility = Visibility.Visible;
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
