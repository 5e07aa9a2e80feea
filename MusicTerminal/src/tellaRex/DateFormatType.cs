namespace tellaRex
{
    /// <summary>
    /// Типы форматирования даты
    /// </summary>
    public enum DateFormatType { MMMMddddyyyy, MMMddyyyy, Mddyyyy, Mdyyyy, Mdyy,
        /// <summary>
        /// These names are only labels; the shown code maps none of them to a format string.
        /// </summary>
        yyMMdd, yyyyMMdd, ddMMMyy, ddMMMyyyy}
}
