using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Ожидание покупки лотерейного билета</summary>
    public partial class StoLoto_WaitPage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_WaitPage()
        {
            InitializeComponent();
            waitText.Text = "Подождите, идет покупка билета...";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
        }

        public void StopWait()
        {
            waitText.Text = "Готово";
        }
    }
}
