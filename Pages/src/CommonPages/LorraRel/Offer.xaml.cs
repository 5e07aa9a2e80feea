using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Условия кошелька</summary>
    public partial class Offer : Page
    {
        public event Action onBackButtonClick;
        public event Action onCenterButtonClick;

        public Offer()
        {
            InitializeComponent();
            offerText.Text = "Кошелек пополняется наличными, платежи списываются с его баланса.";
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onCenterButtonClick": handler = onCenterButtonClick; break;
            }
            if (handler != null)
                handler();
        }
    }
}
