using System;
using System.Windows;
using System.Windows.Controls;
using UI;

namespace Pages.ZahlKult
{
    /// <summary>
    /// Сообщение ZK (ZK_InformationPage)
    /// </summary>
    public partial class ZKNotEnable : Page, INavigationPage, INotEnable
    {
        public ZKNotEnable()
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

        /// <summary>Текст сообщения</summary>
        public string TextOnNotEnablePage
        {
            get { return MessageText.Text; }
            set { MessageText.Text = value; }
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
