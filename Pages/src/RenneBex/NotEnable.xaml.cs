using System;
using System.Windows;
using System.Windows.Controls;
using UI;

namespace Pages.RenneBex
{
    /// <summary>
    /// Сообщение RenneBex (RenneBex_Information)
    /// </summary>
    public partial class NotEnable : Page, INavigationPage, INotEnable
    {
        public NotEnable()
        {
            InitializeComponent();
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new VELRELINNavigationButton_Menu());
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

        /// <summary>Текст сообщения</summary>
        public string TextOnNotEnablePage
        {
            get { return MessageText.Text; }
            set { MessageText.Text = value; }
        }
    }
}
