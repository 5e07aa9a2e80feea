namespace Pages.Banner.KarTel.Helpers
{
    /// <summary>Кнопки страниц KarTel</summary>
    public enum ControlButton
    {
        Back, Button1, Button2, Center, Left, OK, Right1, Right2
    }
}
