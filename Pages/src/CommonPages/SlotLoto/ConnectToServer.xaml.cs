using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.SlotLoto
{
    /// <summary>
    /// Подключение к игровому серверу: по окончании загрузки состояние проверяет связь
    /// </summary>
    public partial class ConnectToServer : Page
    {
        public ConnectToServer()
        {
            InitializeComponent();
            timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            timer.Tick += timer_Tick;
            timer.Start();
        }

        public event Action onExitButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }

        private readonly System.Windows.Threading.DispatcherTimer timer;

        /// <summary>Полоса загрузки дошла до конца</summary>
        public event Action onEndOfProgressBarLoading;

        private void timer_Tick(object sender, EventArgs e)
        {
            progressBar.Value += 2;
            if (progressBar.Value < progressBar.Maximum)
                return;
            timer.Stop();
            var handler = onEndOfProgressBarLoading;
            if (handler != null)
                handler();
        }

        /// <summary>Сервер недоступен: остается только выход</summary>
        public void ShowNoWorkMode()
        {
            progressBar.Visibility = Visibility.Collapsed;
            infoText.Text = "Игра временно недоступна";
        }
    }
}
