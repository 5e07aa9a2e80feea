using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.KarTel.Helpers;

namespace Pages.Banner.KarTel
{
    /// <summary>
    /// Выбор тарифа КарТел (KarTel_Main)
    /// </summary>
    public partial class MainPage : Page
    {
        public MainPage()
        {
            InitializeComponent();
            Right1Button.Tag = ControlButton.Right1;
            Right2Button.Tag = ControlButton.Right2;
            CenterButton.Tag = ControlButton.Center;
            LeftButton.Tag = ControlButton.Left;
        }

        public MainPage(string tariff1, string tariff2)
            : this()
        {
            Right1Button.Content = "Тариф " + tariff1;
            Right2Button.Content = "Тариф " + tariff2;
        }

        public event Action<ControlButton> onControlButtonClick;

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            OnControlButton((ControlButton)((Button)sender).Tag);
        }

        private void OnControlButton(ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }
    }
}
