using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Услуги Tele2</summary>
    public partial class Services : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public Services()
        {
            InitializeComponent();
            infoText.Text = "Подключение услуг - в салоне связи или по номеру 611.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
