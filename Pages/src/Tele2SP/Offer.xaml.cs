using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Условия продажи номера</summary>
    public partial class Offer : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public Offer()
        {
            InitializeComponent();
            offerText.Text = "SIM-карта выдается в салоне связи по номеру телефона и чеку.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
