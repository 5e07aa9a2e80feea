namespace WinClient.Core
{
    /// <summary>
    /// Локальный статус платежа в базе клиента. Хранится в db\PDbase.dat, поэтому номера закреплены.
    /// </summary>
    public enum PaymentStatus
    {
        Unknown = 0,
        /// <summary>Ждёт истечения таймаута отправки</summary>
        Waiting = 1,
        /// <summary>Готов к отправке на сервер</summary>
        Process = 2,
        /// <summary>В очереди</summary>
        InQueue = 3,
        /// <summary>Принят сервером</summary>
        Sended = 4,
        /// <summary>Открыт на редактирование</summary>
        Edit = 5,
        /// <summary>Отменён кассиром</summary>
        Canceled = 6
    }
}
