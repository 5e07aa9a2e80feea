namespace pelranix
{
    /// <summary>Программа, для которой строится меню провайдеров</summary>
    public enum PaymentClientType
    {
        /// <summary>Киоск</summary>
        Kiosk,
        /// <summary>Киоск, тема VELRELIN</summary>
        VELRELIN,
        /// <summary>Кассовая программа</summary>
        AUTO,
        /// <summary>Кассовая программа филиала</summary>
        FilialTerminal
    }

    /// <summary>Где и как провайдер принимает платежи</summary>
    public enum PaymentClientTypeProvider
    {
        /// <summary>Везде</summary>
        Both,
        Normal,
        /// <summary>Только через веб: не показывается ни киоску, ни кассе</summary>
        OnlyWeb,
        /// <summary>Только в кассовой программе</summary>
        OnlyWinClient,
        Wired,
        CALCULATOR,
        SMOKE,
        ProviderMixed,
        ProviderPredProcessing
    }

    /// <summary>Режим онлайн-проверки номера для провайдера (ID = VisualizationID)</summary>
    public class OnlineCheckItem
    {
        public long ID { get; set; }
        public bool Value { get; set; }
    }
}
