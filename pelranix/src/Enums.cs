namespace pelranix.Enums
{
    /// <summary>Режим работы интегратора (103-я версия настроек)</summary>
    public enum IntegratorWorkMode103
    {
        Normal,
        FR,
        FRNoMoney
    }
}

namespace pelranix
{
    /// <summary>Режим фискализации платежей</summary>
    public enum PaymentFiscalizationMode
    {
        NA,
        EmulReceipt,
        RealFiscalization
    }

    /// <summary>Задания терминала (коды заданий сервера)</summary>
    public enum Tasks : long
    {
        /// <summary>Обновление программы (задание 55)</summary>
        Update = 55
    }

    public delegate void NoParamsDelegate();
}
