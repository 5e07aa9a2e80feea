namespace WinClient.DataLayer
{
    /// <summary>
    /// Одна на программу база популярных провайдеров (db\TOP.dat), создаётся при первом вызове
    /// </summary>
    public static class TOPProviderBaseFactory
    {
        private static ITOPProviderBase TOPProviderBase { get; set; }

        public static ITOPProviderBase GetInstance()
        {
            return TOPProviderBase ?? (TOPProviderBase = new TOPProviderBase());
        }
    }
}
