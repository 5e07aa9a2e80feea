using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Тарифы Tele2</summary>
    public partial class Tariffs : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public Tariffs()
        {
            InitializeComponent();
            infoText.Text = "Тариф выбирается при покупке номера.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
