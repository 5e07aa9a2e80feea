using System;
using System.IO;

namespace pelranix
{
    /// <summary>Оформление (тема) интерфейса терминала</summary>
    public enum Theme
    {
        Default,
        Bank,
        BankTheme,
        Beeline,
        BlueTheme,
        Corbina,
        DeZahlKult,
        E_Tengebank,
        GarmeBex,
        KioskSatellite,
        KitTorg,
        Loto,
        LotoTheme,
        Lotto,
        Magnit,
        Megafon,
        Megafon_Kz,
        Megafon_Zk,
        Music,
        MusicTheme,
        Musik,
        NorteRia,
        OBMENO,
        OBMENO_DC,
        OKNP,
        ObmenoTest,
        Optima,
        Orange,
        Phone_RU,
        PinPad,
        Plat,
        Qiwi,
        REGIONAL,
        RK,
        Regional,
        Regional2tenge,
        Regional_Theme,
        Regional_smile,
        Regional_smile2,
        Regional_yandex,
        RenneBex,
        SMS,
        SberSD,
        Skala,
        SmartSafe,
        SollaTro,
        TM,
        TMPostTheme,
        TMThemeNumber2,
        TMThemeNumber3,
        TMThemeNumber4,
        Tele2Russia,
        Telefon,
        TelephoneRU,
        Tenge,
        Tour,
        TourTheme,
        TrubaMedia,
        VELRELIN,
        VELRELIN_Theme,
        WebMoney,
        ZK,
        all_in_one,
        mtsregional,
        obmeno,
        Classic,
        Client,
        PinPad2,
        Style2
    }

    /// <summary>Место на странице, где может стоять рекламный баннер (номер места от сервера)</summary>
    public enum AdvertisingPlace
    {
    }

    /// <summary>
    /// Реклама темы: место занято рекламой, если среди подготовленных баннеров (Content\Banners)
    /// есть файл с номером этого места, например "3.png" для места 3.
    /// </summary>
    public class AdvertisingProvider
    {
        readonly string directory;

        internal AdvertisingProvider(string directory)
        {
            this.directory = directory;
        }

        public bool IsEnable(AdvertisingPlace place)
        {
            return Directory.Exists(directory) && Directory.GetFiles(directory, (int)place + ".*").Length > 0;
        }
    }

    public static class AdvertisingProviderFactory
    {
        /// <summary>Баннеры скачиваются для текущей темы, поэтому провайдер любой темы смотрит Content\Banners</summary>
        public static AdvertisingProvider GetInstance(Theme theme)
        {
            return new AdvertisingProvider(Path.Combine(Environment.CurrentDirectory, Path.Combine("Content", "Banners")));
        }
    }
}
