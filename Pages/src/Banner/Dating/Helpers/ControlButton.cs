namespace Pages.Banner.Dating.Helpers
{
    /// <summary>Кнопки страниц знакомств, по которым переключается обработчик страницы</summary>
    public enum ControlButton
    {
        Next, next, Back, back, BackButton, buy, rate, Yes, No, Reprint, ReadText, OfferLink, MyData, Instruction, GoOn, Cancel, Add, MoreButton, TransactionCancelButton, TransactionOkButton
    }
}
