namespace Pages.Banner.StoLoto
{
    /// <summary>Билет Русского лото</summary>
    public class RusLotoTicket
    {
        /// <summary>Номер билета</summary>
        public string TicketNumber { get; set; }

        /// <summary>Цена билета</summary>
        public int Price { get; set; }
    }
}
