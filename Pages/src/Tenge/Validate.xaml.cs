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
    /// Подтверждение номера (Tenge_Validate)
    /// </summary>
    public partial class Validate : Page, INavigationPage, IValidateNumberPage, ISupportVisualizePage, IPrinterTroublesPage, IPaymentForTerminalPage
    {
        public Validate()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Validate_Confirm);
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

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(MenuItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetPrinterTroubles()
        {
            PrinterText.Text = "Принтер не работает, чек не будет напечатан";
        }

        public void SetPaymentForTerminalText()
        {
            TerminalText.Text = "С платежа удерживается плата за терминал";
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}
