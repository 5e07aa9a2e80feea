using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Билет лотереи «Джокер»</summary>
    public partial class StoLoto_JokerPage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        public StoLoto_JokerPage()
        {
            InitializeComponent();
            waitText.Text = "Загрузка...";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
        }

        /// <summary>Показывает полученный билет и запоминает его номер и цену для оплаты</summary>
        public void StopWait(JokerTicket ticket)
        {
            waitText.Text = string.Empty;
            if (ticket == null)
            {
                ticketText.Text = "Нет доступных билетов";
                return;
            }
            SLGlobalValues.TicketNumber = ticket.TicketNumber;
            SLGlobalValues.SumToPay = ticket.Price;
            ticketText.Text = "Билет № " + ticket.TicketNumber + ", цена " + ticket.Price + " руб.";
        }
    }
}
