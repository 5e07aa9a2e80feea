using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;

namespace Pages.TM
{
    /// <summary>
    /// Онлайн-проверка номера TM (TM_Authorization)
    /// </summary>
    public partial class Authorization : Page, INavigationPage, ICheckNumberPage
    {
        public Authorization()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Validate_Confirm);
            NavigationPanel.onNavigationButtonClick += NavigationPanel_onNavigationButtonClick;
            ShowNext(false);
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

        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetNumber(string number)
        {
            NumberText.Text = "Номер: " + number;
        }

        /// <summary>Итог проверки номера на сервере; вызывается из рабочего потока</summary>
        public void SetResultAuthorization(bool result, string message)
        {
            OnUi(() =>
            {
                CheckText.Text = !string.IsNullOrEmpty(message) ? message : (result ? "Номер проверен" : "Номер не прошёл проверку");
                ShowNext(result);
            });
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
