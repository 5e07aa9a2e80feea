using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.SlotLoto
{
    /// <summary>
    /// Правила игры
    /// </summary>
    public partial class Rules : Page
    {
        public Rules()
        {
            InitializeComponent();
        }

        public event Action onExitButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }
    }
}
