using System;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Сообщение о недоступности кошелька</summary>
    public partial class InformationPage : Page, INotEnable
    {
        public event Action onCenterButtonClick;

        public InformationPage()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onCenterButtonClick": handler = onCenterButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public string TextOnNotEnablePage
        {
            get { return infoText.Text; }
            set { infoText.Text = value; }
        }
    }
}
