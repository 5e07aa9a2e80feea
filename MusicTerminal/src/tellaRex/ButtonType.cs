namespace tellaRex
{
    /// <summary>
    /// Типы кнопки выбора даты
    /// </summary>
    public enum ButtonType { Image, Brush}
}
