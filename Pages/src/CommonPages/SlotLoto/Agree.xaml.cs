using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.CommonPages.SlotLoto
{
    /// <summary>
    /// Соглашение с правилами игры
    /// </summary>
    public partial class Agree : Page
    {
        public Agree()
        {
            InitializeComponent();
        }

        public event Action onAgreeButtonClick;

        public event Action onRulesButtonClick;

        public event Action onExitButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onAgreeButtonClick;
            if (handler != null)
                handler();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onRulesButtonClick;
            if (handler != null)
                handler();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonClick;
            if (handler != null)
                handler();
        }
    }
}
