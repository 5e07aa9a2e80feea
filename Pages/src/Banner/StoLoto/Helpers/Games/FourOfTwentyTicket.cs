namespace Pages.Banner.StoLoto.Helpers.Games
{
    /// <summary>Билет «4 из 20»</summary>
    public class FourOfTwentyTicket
    {
        /// <summary>Номер билета</summary>
        public string TicketNumber { get; set; }

        /// <summary>Цена билета</summary>
        public int Price { get; set; }
    }
}
