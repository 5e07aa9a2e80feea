namespace ServerDAL
{
    /// <summary>
    /// Строка импорта платежей из Excel: счёт, код услуги (если файл его задаёт),
    /// сумма с клиента и сумма к зачислению
    /// </summary>
    public class ImportPayment
    {
        public string AccountNumber { get; set; }

        public string ServiceID { get; set; }

        public decimal AmountFrom { get; set; }

        public decimal AmountTo { get; set; }
    }
}
