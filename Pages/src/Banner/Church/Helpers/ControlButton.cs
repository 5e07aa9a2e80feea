namespace Pages.Banner.Church.Helpers
{
    /// <summary>Кнопки страниц баннера «Церковь»</summary>
    public enum ControlButton
    {
        Back, Left, Next, Pin, Previous, Right
    }
}
