namespace WinClient.Helpers
{
    /// <summary>
    /// Byte-backed; NoAction is zero, so an unset field defaults to no mode.
    /// </summary>
    public enum EnterMode : byte
    {
        NoAction = 0,
        Payment,   //флаг указывающий на то что терминал введен в режим совершения платежей
        Queue      //флаг указывающий на то что терминал введен в режим отправки платежей
    }
    
    public enum UpdateType
    {
        Balance,
        Configuration
    }
}
