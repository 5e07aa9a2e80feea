namespace Pages.Banner.DalriBex.Helpers
{
    /// <summary>Кнопки страниц кредитного баннера DalriBex</summary>
    public enum ControlButton
    {
        Back, Next, Center, CreditInfo, Payment, ReturnPayment
    }
}
