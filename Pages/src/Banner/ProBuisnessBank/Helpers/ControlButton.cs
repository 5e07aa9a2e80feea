namespace Pages.Banner.ProBuisnessBank.Helpers
{
    /// <summary>Кнопки страниц баннера ProBuisnessBank</summary>
    public enum ControlButton
    {
        Add, Age, Cancel, Center, Esc, Next, Payment, Phone, ReturnPayment, Right
    }
}
