namespace RouterService
{
    /// <summary>
    /// Тип адресации на router сервер (процессинговый центр).
    /// Адреса сервисов берутся из настроек терминала (ClientSettings.RouterServices).
    /// </summary>
    public enum EndPointsType
    {
        /// <summary>Активный сервис списка (после смены сервиса - следующий по списку)</summary>
        Local,
        /// <summary>Основной сервис - первый в списке, без учёта смены сервиса (платежи, авторизация)</summary>
        Desc,
        /// <summary>Активный сервис списка, как Local; с ним создаётся WebServiceWrapper программы</summary>
        Services
    }
}
