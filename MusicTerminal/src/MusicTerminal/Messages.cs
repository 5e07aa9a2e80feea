namespace MusicTerminal
{
    /// <summary>
    /// Экранные сообщения при выборе товаров
    /// </summary>
    public enum Messages { ChoiceLanguage, ChoiceGenre, ChoiceAuthor, ChoiceSong, PressPlay, MakePay}
}
