using System.Windows;
using System.Windows.Controls;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Кнопки страницы платежа: левая - провести платеж, центральная - добавить платеж в очередь,
    /// правая - закрыть окно платежа. Действия назначает страница (PaymentPage.InicNavigationPanel).
    /// </summary>
    public partial class NavigationPanel : UserControl
    {
        public event RoutedEventHandler LeftButtonClick;
        public event RoutedEventHandler CenterButtonClick;
        public event RoutedEventHandler RightButtonClick;

        public NavigationPanel()
        {
            InitializeComponent();
        }

        public bool IsLeftBtnEnabled
        {
            get { return leftButton.IsEnabled; }
            set { leftButton.IsEnabled = value; }
        }

        public bool IsCenterBtnEnabled
        {
            get { return centerButton.IsEnabled; }
            set { centerButton.IsEnabled = value; }
        }

        /// <summary>
        /// Подписи кнопок (для редактирования платежа они другие).
        /// </summary>
        public void SetCaptions(string left, string center)
        {
            leftButton.Content = left;
            centerButton.Content = center;
        }

        public void SetFocusInLeftButton()
        {
            leftButton.Focus();
        }

        private void leftButton_Click(object sender, RoutedEventArgs e)
        {
            if (LeftButtonClick != null)
                LeftButtonClick(this, e);
        }

        private void centerButton_Click(object sender, RoutedEventArgs e)
        {
            if (CenterButtonClick != null)
                CenterButtonClick(this, e);
        }

        private void rightButton_Click(object sender, RoutedEventArgs e)
        {
            if (RightButtonClick != null)
                RightButtonClick(this, e);
        }
    }
}
