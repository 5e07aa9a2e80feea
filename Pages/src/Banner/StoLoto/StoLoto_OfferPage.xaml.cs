using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Условия покупки лотерейного билета</summary>
    public partial class StoLoto_OfferPage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_OfferPage()
        {
            InitializeComponent();
            offerText.Text = "Билет покупается на указанный номер телефона; сдача зачисляется на этот телефон.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
        }
    }
}
