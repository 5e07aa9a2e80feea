namespace Pages.Banner
{
    /// <summary>Баннеры главной страницы</summary>
    public enum BannerType
    {
        ActivationKupon, Bet, Bukmeker, Church, Dating, FavoritBookmaker, HomeCreditBank, InternetVELRELINBankBukmeker, InternetVELRELINBankCredits, Kasbi, KasbiBanner, MainMiniGame, MobileSNG, PreQualification, ProBuisnessBank, Probusiness, SpeedTrader, StoLoto, SyvonoBank, Utinet
    }
}
