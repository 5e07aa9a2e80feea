using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN.MusicTerminal
{
    /// <summary>
    /// Музыкальный автомат недоступен
    /// </summary>
    public partial class ErrorPage : Page, INavigationPage, IMusicTerminalErrorPage
    {
        public ErrorPage()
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

        public event Action SettingsButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = SettingsButtonClick;
            if (handler != null)
                handler();
        }
    }
}
