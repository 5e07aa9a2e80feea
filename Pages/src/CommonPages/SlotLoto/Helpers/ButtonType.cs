namespace Pages.CommonPages.SlotLoto
{
    /// <summary>Кнопки страниц SlotLoto</summary>
    public enum ButtonType
    {
        Agree, Info, IsSafe, ToContact, ToPhone, ToSafe
    }
}
