using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using UI;

namespace Pages.Promotion
{
    /// <summary>Проверка реквизитов акции</summary>
    public partial class Validate : Page, IValidatePage, INavigationPage
    {
        public Validate()
        {
            InitializeComponent();
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetResultValidation(string message, bool isWait)
        {
            resultText.Text = isWait ? message + " ..." : message;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        void Navigation_Click(object sender, RoutedEventArgs e)
        {
            NavigationButton button = null;
            switch ((string)((Button)sender).Tag)
            {
                case "Back": button = new PromoNavigationButton_Back(); break;
                case "Menu": button = new PromoNavigationButton_Menu(); break;
                case "Next": button = new PromoNavigationButton_Next(); break;
            }
            var handler = onNavigationButtonClick;
            if (handler != null && button != null)
                handler(button);
        }
    }
}
