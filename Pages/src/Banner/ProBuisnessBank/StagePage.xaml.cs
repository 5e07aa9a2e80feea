using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.ProBuisnessBank.Helpers;

namespace Pages.Banner.ProBuisnessBank
{
    /// <summary>Условие о стаже работы</summary>
    public partial class StagePage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public StagePage()
        {
            InitializeComponent();
            infoText.Text = "Кредит выдается при стаже на последнем месте работы от трех месяцев.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
