using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Church.Helpers;

namespace Pages.Banner.Church
{
    /// <summary>Свеча о здравии или за упокой</summary>
    public partial class CandlePage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public CandlePage(bool isAlive)
        {
            InitializeComponent();
            kindText.Text = isAlive ? "О здравии" : "За упокой";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
