namespace WinClient.Helpers
{
    /// <summary>
    /// Byte-backed; NoAction is zero, so an unset field defaults to no mode.
    /// </summary>
    public enum EnterMode : byte
    {
        NoAction = 0,
        SendPayment,   //флаг указывающий на то что терминал введен в режим совершения платежей
        AddToQueue     //флаг указывающий на то что терминал введен в режим отправки платежей
    }
    
    public enum UpdateType
    {
        Balance,
        Configuration
    }

    /// <summary>
    /// Режим обновления программы (хранится в settings.xml байтом). Окно настроек пишет Auto,
    /// главное окно читает то же значение как BackgroundOrStartup.
    /// </summary>
    public enum UpdateMode : byte
    {
        Disable = 0,
        Check = 1,
        Auto = 2,
        BackgroundOrStartup = Auto
    }

    /// <summary>
    /// Отправка платежей из очереди: сразу или последовательно, по истечении QueueSendingTimeout.
    /// Окно настроек пишет Sequence, воркер отправки читает то же значение как Later.
    /// </summary>
    public enum QueueSendingMode : byte
    {
        Immediately = 0,
        Sequence = 1,
        Later = Sequence
    }

    /// <summary>
    /// Отправка платежей в зависимости от остатка на балансе агента
    /// </summary>
    public enum PaymentSendMode : byte
    {
        EnableAnyBalance = 0,
        DisableInsufficienBalance = 1,
        ReportInsufficientBalance = 2
    }
}
