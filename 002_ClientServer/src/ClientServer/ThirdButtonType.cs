namespace ClientServer
{
    /// <summary>
    /// Explicit values start at 1; keep them if the numbers are stored or sent.
    /// </summary>
    public enum ThirdButtonType
    {
        Entertainment = 1,
        Bukmeker = 2,
        Game = 3,
        QiwiWallet = 4,
        MobileSng = 5,
        Template = 6,
        OtherServices = 7,
        MusicTerminal = 8,
        LorraRel = 9,
        FMS = 10,
        Insurance = 11,
        ZkhIrkutsk = 12
    }
}
