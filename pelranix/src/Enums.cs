namespace pelranix.Enums
{
    /// <summary>Режим работы интегратора (103-я версия настроек)</summary>
    public enum IntegratorWorkMode103
    {
        Normal,
        FR,
        FRNoMoney,
        /// <summary>Фискальный сервер</summary>
        FiscalServer,
        /// <summary>Виртуальная ЭКЛЗ</summary>
        VirtualEklz,
        VirtualeKLZ = VirtualEklz,
        VELRELIN
    }
}

namespace pelranix
{
    /// <summary>Режим фискализации платежей</summary>
    public enum PaymentFiscalizationMode
    {
        NA,
        EmulReceipt,
        RealFiscalization,
        Cheque,
        Tag1008,
        ZReport,
        pfmCommon,
        pfmPup,
        pfmZonal
    }

    /// <summary>Задания терминала (коды заданий сервера)</summary>
    public enum Tasks : long
    {
        /// <summary>Обновление программы (задание 55)</summary>
        Update = 55
    }

    /// <summary>Внешние события автомата состояний страниц</summary>
    public enum SMExternalEventType
    {
        ExtPayNext = 1,
        ExtInkass = 2,
        ExtClose = 3
    }

    public class ExternalEventArgs : System.EventArgs
    {
        public ExternalEventArgs(int eventType) { EventType = eventType; }

        public int EventType { get; private set; }
    }

    public delegate void NoParamsDelegate();
}
