using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.SpeedTrader.Helpers;

namespace Pages.Banner.SpeedTrader
{
    /// <summary>Ход загрузки игры SpeedTrader</summary>
    public partial class LoadingPage : Page, ISpeedTraderLoading
    {
        public event Action<ControlButton> onControlButtonClick;

        public LoadingPage()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }

        // оба вызываются из рабочего потока состояния
        public void SetAdditionalText(string text)
        {
            Dispatcher.Invoke(new Action(() => additionalText.Text = text));
        }

        public void SetLoadText(string text)
        {
            Dispatcher.Invoke(new Action(() => loadText.Text = text));
        }
    }
}
