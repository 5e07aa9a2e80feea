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
    /// Сообщение (Tenge_InformationPage)
    /// </summary>
    public partial class NotEnable : Page, INavigationPage, INotEnable, ISupportVisualizePage
    {
        public NotEnable()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.NotEnable);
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
