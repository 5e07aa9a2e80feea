namespace Pages.Banner.DalriBex.Helpers
{
    /// <summary>Кнопки страниц кредитного баннера DalriBex</summary>
    public enum ControlButton
    {
        Back, back, Next, next, Center, CreditInfo, Payment, ReturnPayment
    }
}
