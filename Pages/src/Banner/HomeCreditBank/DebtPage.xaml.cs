using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.HomeCreditBank.Helpers;

namespace Pages.Banner.HomeCreditBank
{
    /// <summary>Сведения о кредитной истории</summary>
    public partial class DebtPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public DebtPage()
        {
            InitializeComponent();
            infoText.Text = "Заявка рассматривается с учетом кредитной истории.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
