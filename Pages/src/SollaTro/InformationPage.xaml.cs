using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Сообщение (SollaTroInformation)
    /// </summary>
    public partial class InformationPage : Page, INavigationPage, INotEnable, ISupportVisualizePage
    {
        public InformationPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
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

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}
