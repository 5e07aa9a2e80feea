using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.TempFiles
{
    /// <summary>
    /// Вакансии службы поддержки
    /// </summary>
    public partial class VacancySupport : Page
    {
        public VacancySupport()
        {
            InitializeComponent();
        }

        public event Action onExitButtonPress;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onExitButtonPress;
            if (handler != null)
                handler();
        }
    }
}
