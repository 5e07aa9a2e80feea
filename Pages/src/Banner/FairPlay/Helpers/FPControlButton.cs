namespace Pages.Banner.FairPlay.Helpers
{
    /// <summary>Кнопки страниц FairPlay</summary>
    public enum FPControlButton
    {
        Next, pay, account, Right, Left, MSISDN, Help, Finish, Close, Antivirus
    }
}
