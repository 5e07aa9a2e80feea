namespace Pages.Banner.Utinet.Helpers
{
    /// <summary>Кнопки страниц Utinet</summary>
    public enum ControlButton
    {
        EnterNumberButton, Menu, Next, Pin
    }
}
