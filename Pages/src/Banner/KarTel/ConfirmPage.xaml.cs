using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.KarTel.Helpers;

namespace Pages.Banner.KarTel
{
    /// <summary>
    /// Заявка на смену тарифа КарТел принята (KarTel_Confirm)
    /// </summary>
    public partial class ConfirmPage : Page
    {
        public ConfirmPage()
        {
            InitializeComponent();
            Button2Button.Tag = ControlButton.Button2;
            Button1Button.Tag = ControlButton.Button1;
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
