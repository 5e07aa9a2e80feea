using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.GarmeBexTheme
{
    /// <summary>
    /// Оплата на сумму по выбору GarmeBex (GarmeBex_EnterUserSummPage)
    /// </summary>
    public partial class UserSumm : Page, INavigationPage, IEnterUserSummPage
    {
        public UserSumm()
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

        public void SetProvider(MenuItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
