using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Church.Helpers;

namespace Pages.Banner.Church
{
    /// <summary>Итог пожертвования</summary>
    public partial class FinalPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public FinalPage()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}
