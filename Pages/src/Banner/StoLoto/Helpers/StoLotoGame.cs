namespace Pages.Banner.StoLoto.Helpers
{
    /// <summary>
    /// Игры СтоЛото; значение уходит на сервер как GAME_ID. Код задает только номер Русского
    /// лото (7103), номера остальных игр выбраны.
    /// </summary>
    public enum StoLotoGame
    {
        FourOfTwenty = 7101,
        FourFromTwenty = FourOfTwenty,
        Joker = 7102,
        RusLoto = 7103
    }
}
