using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Предложение узнать лучший тариф оператора; плата берется из внесенной суммы
    /// </summary>
    public partial class BestTariff : Page
    {
        public BestTariff()
        {
            InitializeComponent();
        }

        public BestTariff(string serviceId, pelranix.Theme theme)
            : this()
        {
            ServiceId = serviceId;
            Theme = theme;
        }

        public event Action onYesButtonClick;

        public event Action onNoButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onYesButtonClick;
            if (handler != null)
                handler();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNoButtonClick;
            if (handler != null)
                handler();
        }

        /// <summary>Услуга, для которой предлагается тариф</summary>
        public string ServiceId { get; private set; }

        /// <summary>Тема интерфейса, в которой открыта страница</summary>
        public pelranix.Theme Theme { get; private set; }
    }
}
