using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Модем Tele2</summary>
    public partial class ModemInfo : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public ModemInfo()
        {
            InitializeComponent();
            infoText.Text = "USB-модем с SIM-картой, цена 3990 руб.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
