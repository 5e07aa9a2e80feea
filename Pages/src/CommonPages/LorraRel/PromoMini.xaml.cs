using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Сообщение о кошельке</summary>
    public partial class PromoMini : Page
    {
        public event Action onBackButtonClick;

        public PromoMini()
        {
            InitializeComponent();
            infoText.Text = "Оплачивайте услуги с баланса кошелька.";
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
            }
            if (handler != null)
                handler();
        }
    }
}
