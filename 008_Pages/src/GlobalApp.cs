using ClientServer;

namespace Pages
{
    /// <summary>Общее состояние работающего киоска</summary>
    public static class GlobalApp
    {
        /// <summary>Страна сборки (ClientServer.AppConfig)</summary>
        public static Country CurrentCountry
        {
            get { return AppConfig.CurrentCountry; }
        }
    }
}
