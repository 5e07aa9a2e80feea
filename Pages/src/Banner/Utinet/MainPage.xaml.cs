using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Utinet.Helpers;

namespace Pages.Banner.Utinet
{
    /// <summary>Начало оплаты интернета</summary>
    public partial class MainPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public MainPage()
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
