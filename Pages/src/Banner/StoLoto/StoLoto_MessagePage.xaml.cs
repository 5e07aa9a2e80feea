using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Сообщение лотереи</summary>
    public partial class StoLoto_MessagePage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_MessagePage(string message)
        {
            InitializeComponent();
            messageText.Text = message;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
        }
    }
}
