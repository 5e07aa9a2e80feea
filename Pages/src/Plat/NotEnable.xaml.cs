using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Сообщение о недоступности получателя или услуги (Plat_InformationPage)
    /// </summary>
    public partial class NotEnable : Page, INavigationPage, INotEnable
    {
        public NotEnable()
        {
            InitializeComponent();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
        }

        /// <summary>Текст сообщения</summary>
        public string TextOnNotEnablePage
        {
            get { return infoText.Text; }
            set { infoText.Text = value; }
        }
    }
}
