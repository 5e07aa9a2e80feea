using System;
using System.Windows;
using System.Windows.Controls;
using UI;

namespace Pages.SmartSafe
{
    /// <summary>
    /// Стартовая страница SmartSafe (SmartSafe_Index): через несколько секунд состояние открывает внесение денег
    /// </summary>
    public partial class Index : Page, IIndexPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public Index()
        {
            InitializeComponent();
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // Кнопка без своего типа: состояние не различает кнопки этой страницы
            var handler = onControlButtonClick;
            if (handler != null)
                handler(null);
        }

        public event Action<ControlButton> onControlButtonClick;
    }
}
