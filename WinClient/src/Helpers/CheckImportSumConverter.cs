namespace WinClient.Helpers
{
    public static class CheckImportSumConverter
    {
        /// <summary>
        /// Конвертация для импорта со специальним форматом
        /// [123456,34]р. -> [123456.34 руб.]
        /// </summary>
        public static string Convert(decimal sum)
        {
            // Result depends on the current culture's currency format; non-breaking spaces are
            // removed and the decimal comma becomes a dot, so 123 456,34р. becomes 123456.34 руб.
            return sum.ToString("c").Replace('\u00a0'.ToString(), string.Empty).Replace(",", ".").Replace("р.", " руб.");
        }
    }
}
