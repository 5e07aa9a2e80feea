using ClientServer;

namespace ClientServer
{
    public enum Country
    {
        RU, 
        KZ,//export
        EN,
        TM,
        DE
    }

    public static class AppConfig
    {
        /// <summary>
        /// Compile-time constant, so switching country needs a rebuild.
        /// </summary>
        public const Country CurrentCountry = Country.RU;
    }
}
