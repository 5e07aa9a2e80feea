namespace WinClient.UI.Controls
{
    /// <summary>
    /// Тип маски
    /// </summary>
    public enum MaskType
    {
        /// <summary>
        /// Любые символы
        /// </summary>
        Any,
        /// <summary>
        /// целые числа
        /// </summary>
        Integer,
        /// <summary>
        /// числа с точкой
        /// </summary>
        Decimal
    }
}
