using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.CommonPages.Qiwi
{
    /// <summary>Проверка номера кошелька QIWI</summary>
    public partial class Validate : Page, IValidateNumberPage
    {
        public event Action onBackButtonClick;
        public event Action onNextButtonClick;

        public Validate()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }
    }
}
