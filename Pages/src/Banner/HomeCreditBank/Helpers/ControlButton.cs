namespace Pages.Banner.HomeCreditBank.Helpers
{
    /// <summary>Кнопки страниц баннера HomeCreditBank</summary>
    public enum ControlButton
    {
        Back, CancelButton, Debt, Home, Left, Menu, NameButton, Next, OK, Personal, Right, SubmitButton
    }
}
