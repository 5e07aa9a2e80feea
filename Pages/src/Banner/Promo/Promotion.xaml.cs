using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Banner.Promo
{
    /// <summary>Страница промо-акции с номером баннера</summary>
    public partial class Promotion : Page
    {
        public event Action onPromoExitButtonClick;

        public Promotion(int bannerNumber)
        {
            InitializeComponent();
            promoText.Text = "Акция № " + bannerNumber;
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onPromoExitButtonClick": handler = onPromoExitButtonClick; break;
            }
            if (handler != null)
                handler();
        }
    }
}
