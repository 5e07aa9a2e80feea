using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;

namespace Pages.Tele2SP
{
    /// <summary>Меню продажи SIM-карт и модемов Tele2</summary>
    public partial class MainMenu : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public MainMenu()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
