using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Итог покупки номера</summary>
    public partial class NumberAccept : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public NumberAccept()
        {
            InitializeComponent();
            infoText.Text = "Получите SIM-карту в салоне связи по чеку.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
