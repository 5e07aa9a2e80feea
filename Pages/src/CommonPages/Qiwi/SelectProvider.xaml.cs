using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.CommonPages.Qiwi
{
    /// <summary>Переход к итогу пополнения кошелька QIWI</summary>
    public partial class SelectProvider : Page, ICurrentOperationInformation
    {
        public event Action onOkButtonClick;

        public SelectProvider()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onOkButtonClick": handler = onOkButtonClick; break;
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
