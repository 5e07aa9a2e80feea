namespace Pages.Banner.SpeedTrader.Helpers
{
    /// <summary>Кнопки страниц SpeedTrader</summary>
    public enum ControlButton
    {
        Cancel, Confirm, Registration, RemindPassword, ListenerNetworkAvaliable, Add, Back, Chat, TimeOut
    }
}
