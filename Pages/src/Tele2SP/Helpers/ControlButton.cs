namespace Pages.Tele2SP.Helpers
{
    /// <summary>Кнопки страниц Tele2SP</summary>
    public enum ControlButton
    {
        AboutOffer, Add, AddDevice, BACK, Back, Cancel, Close, Keyboard, Menu, Next, Pay, Reprint, btnAccept, btnBack, btnNext
    }
}
