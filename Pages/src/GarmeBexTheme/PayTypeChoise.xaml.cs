using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix.TM;

namespace Pages.GarmeBexTheme
{
    /// <summary>
    /// Выбор способа оплаты GarmeBex (GarmeBex_PayTypeChoise)
    /// </summary>
    public partial class PayTypeChoise : Page, INavigationPage, IPayTypeChoisePage
    {
        public PayTypeChoise()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.NotEnable);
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

        public event Action<PayTypeTM> onPayTypeChoise;

        public void SetAccount(string account)
        {
            AccountText.Text = "Номер: " + account;
        }

        private void CashButton_Click(object sender, RoutedEventArgs e)
        {
            RaisePayType(PayTypeTM.Mobile);
        }

        private void UserSummButton_Click(object sender, RoutedEventArgs e)
        {
            RaisePayType(PayTypeTM.UserSumm);
        }

        private void RaisePayType(PayTypeTM payType)
        {
            var handler = onPayTypeChoise;
            if (handler != null)
                handler(payType);
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
