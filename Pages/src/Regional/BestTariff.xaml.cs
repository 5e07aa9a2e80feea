using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Предложение информационной услуги о выгодном тарифе (BestTariffPage)
    /// </summary>
    public partial class BestTariff : Page
    {
        public BestTariff()
        {
            InitializeComponent();
            infoText.Text = "Стоимость услуги удерживается из суммы платежа";
        }

        /// <summary>Страница для получателя и темы, по которым показана услуга</summary>
        public BestTariff(string serviceId, pelranix.Theme theme)
            : this()
        {
            ServiceId = serviceId;
            Theme = theme;
            try
            {
                var text = pelranix.BestTariffFacade.GetTextTariff(serviceId, new pelranix.ClientSettings().Region);
                if (!string.IsNullOrEmpty(text))
                    infoText.Text = text;
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog(ex);
            }
        }

        public string ServiceId { get; private set; }

        public pelranix.Theme Theme { get; private set; }

        /// <summary>Плательщик согласился на услугу: ее цена удерживается из суммы платежа</summary>
        public event Action onYesButtonClick;

        public event Action onNoButtonClick;

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onYesButtonClick;
            if (handler != null)
                handler();
        }

        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNoButtonClick;
            if (handler != null)
                handler();
        }
    }
}
