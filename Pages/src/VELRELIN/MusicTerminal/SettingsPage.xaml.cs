using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN.MusicTerminal
{
    /// <summary>
    /// Состояние базы песен музыкального автомата
    /// </summary>
    public partial class SettingsPage : Page, INavigationPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Instruction);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            ShowState();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        /// <summary>Показывает, открывается ли база песен и сколько песен в очереди</summary>
        private void ShowState()
        {
            try
            {
                var provider = new global::MusicTerminal.AccessMusicProvider();
                if (!provider.TestConnection())
                {
                    infoText.Text = "База песен недоступна";
                    return;
                }
                infoText.Text = provider.IsDbEmpty() ? "База песен пуста" : "База песен доступна";
                sumText.Text = "Песен в очереди: " + provider.GetPlaylist().Count;
            }
            catch (Exception ex)
            {
                infoText.Text = "Ошибка базы песен: " + ex.Message;
            }
        }

        private void check_Click(object sender, RoutedEventArgs e)
        {
            ShowState();
        }
    }
}
