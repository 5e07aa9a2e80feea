namespace ClientServer
{
    /// <summary>
    /// Explicit values start at 1; keep them if the numbers are stored or sent.
    /// </summary>
    public enum ThirdButtonType
    {
        /// <summary>The server set no third button (its answer 0): the theme's default button</summary>
        None = 0,
        ThirdDefault = None,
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
        ZkhIrkutsk = 12,
        SlotLotoStatus = 13,
        /// <summary>One-provider button built from the third-button template</summary>
        ANNA_PravobrezhneOneProvider = 14
    }
}
