namespace Pages.Banner.StoLoto.Helpers.Games
{
    /// <summary>Билет «Джокер»</summary>
    public class JokerTicket
    {
        /// <summary>Номер билета</summary>
        public string TicketNumber { get; set; }

        /// <summary>Цена билета</summary>
        public int Price { get; set; }
    }
}
