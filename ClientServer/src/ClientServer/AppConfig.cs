/*
 * Defines the country set, with alternate spellings that resolve to the same values as their base
 * members, and a constant selecting which country the build uses.
 */
using ClientServer;

namespace ClientServer
{
    /// <summary>
    /// Aliases share numeric values, so Country.Russia == Country.RU, and ToString on a shared
    /// value may return any of its names.
    /// </summary>
    public enum Country
    {
        RU, 
        KZ,//export
        EN,
        TM,
        DE,
        Ukraine,
        Belarus,
        Moldova,
        Ecuador,
        ARMENIA,
        Ekaterinburg,
        Kir,
        Uzb,
        Poland,
        United,
        // другие написания тех же стран
        Russia = RU, ru = RU,
        Kazakhstan = KZ, KAZAHSTAN = KZ, kz = KZ,
        MOLDOVA = Moldova,
        /// <summary>
        /// Default is also RU.
        /// </summary>
        Ru = RU, RUS = RU, Rus = RU, Russian = RU, Rossiya = RU, Default = RU,
        Kazah = KZ, Kazakh = KZ, Turkmen = TM, English = EN, Kz = KZ, Kaz = KZ, KAZ = KZ, Kazahstan = KZ, TUR = TM, Armenia = ARMENIA
    }

    public static class AppConfig
    {
        /// <summary>
        /// Compile-time constant, so switching country needs a rebuild.
        /// </summary>
        public const Country CurrentCountry = Country.RU;
    }
}
