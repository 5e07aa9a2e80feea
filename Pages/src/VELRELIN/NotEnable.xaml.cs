using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Сообщение о недоступной услуге
    /// </summary>
    public partial class NotEnable : Page, INavigationPage, INotEnable
    {
        public NotEnable()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.NotEnable);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public string TextOnNotEnablePage
        {
            get { return infoText.Text; }
            set { infoText.Text = value; }
        }
    }
}
