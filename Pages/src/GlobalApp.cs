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

        private static Country? language;

        /// <summary>Язык интерфейса (страны TM, GarmeBex); пока его не выбрали, это страна сборки</summary>
        public static Country Language
        {
            get { return language ?? CurrentCountry; }
            set { language = value; }
        }
    }
}
