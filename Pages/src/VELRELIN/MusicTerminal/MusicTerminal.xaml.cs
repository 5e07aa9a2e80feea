using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN.MusicTerminal
{
    /// <summary>
    /// Музыкальный автомат: выбор песни и оплата заказа
    /// </summary>
    public partial class MusicTerminal : Page, INavigationPage, IEnterSummMusicTerminalPage
    {
        public MusicTerminal()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.NotEnable);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            musicProvider = new global::MusicTerminal.AccessMusicProvider();
            musicProvider.CheckDB();
            ShowSongs(musicProvider.GetMainPopularList());
            ShowBalance();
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

        private readonly global::MusicTerminal.AccessMusicProvider musicProvider;
        private int balance;

        /// <summary>Деньги внесены и заказ оплачен: состояние записывает платеж</summary>
        public event Action AddPayment;

        /// <summary>Остаток внесенных денег; запись добавляет внесенную купюру</summary>
        public int CurrentSumm
        {
            get { return balance; }
            set
            {
                balance += value;
                ShowBalance();
            }
        }

        /// <summary>Уйти можно, когда внесенные деньги потрачены</summary>
        public bool IsMayBeExit()
        {
            return balance == 0;
        }

        private void ShowBalance()
        {
            sumText.Text = "Внесено: " + balance + " руб.";
        }

        private void ShowSongs(List<global::MusicTerminal.Song> songs)
        {
            itemsPanel.Children.Clear();
            foreach (var song in songs)
            {
                var button = new Button { Tag = song, FontSize = 22, Margin = new Thickness(6), Padding = new Thickness(12, 6, 12, 6) };
                button.Content = song.Author + " - " + song.Name + " (" + song.Cost + " руб.)";
                button.Click += song_Click;
                itemsPanel.Children.Add(button);
            }
        }

        /// <summary>Песня ставится в очередь, если внесенных денег хватает</summary>
        private void song_Click(object sender, RoutedEventArgs e)
        {
            var song = (global::MusicTerminal.Song)((Button)sender).Tag;
            if (balance < song.Cost)
            {
                infoText.Text = "Внесите еще " + (song.Cost - balance) + " руб.";
                return;
            }
            musicProvider.InsertToPlaylist(song);
            musicProvider.InsertOrder(song);
            balance -= song.Cost;
            ShowBalance();
            infoText.Text = "Заказано: " + song.Author + " - " + song.Name;
            var handler = AddPayment;
            if (handler != null)
                handler();
        }
    }
}
