namespace Pages.Banner.StoLoto.Helpers
{
    /// <summary>Кнопки страниц СтоЛото</summary>
    public enum SLControlButton
    {
        Menu, Info, Buy, Refresh, Previous, Next, One, OfferLink, MainMenuButton, Home, Cancel, CallButton, Button, ButtonRusLoto, ButtonNYRusLoto, ButtonJoker, BackToMenu, Back, Button4_20
    }
}
