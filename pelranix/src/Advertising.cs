using System;
using System.Collections.Generic;
using System.IO;
using ClientServer;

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

namespace pelranix
{
    /// <summary>Частное объявление, показываемое на главной странице</summary>
    public class Advert
    {
        /// <summary>Стандартное (пустое) объявление: показывается баннер по умолчанию</summary>
        public static Advert Default
        {
            get { return new Advert { Header = string.Empty, Text = string.Empty }; }
        }

        public string Header { get; set; }
        public string Text { get; set; }
    }

    /// <summary>Проверка текста объявления перед приёмом денег: ошибка - исключение с текстом для клиента</summary>
    public class AdwertChecker
    {
        public const int MaxHeaderLength = 50;
        public const int MaxTextLength = 300;

        public void CheckValid(Advert advert)
        {
            if (advert == null || string.IsNullOrEmpty((advert.Header ?? string.Empty).Trim()))
                throw new ArgumentException("Введите заголовок объявления!");
            if (string.IsNullOrEmpty((advert.Text ?? string.Empty).Trim()))
                throw new ArgumentException("Введите текст объявления!");
            if (advert.Header.Length > MaxHeaderLength)
                throw new ArgumentException(string.Format("Заголовок не должен быть длиннее {0} символов!", MaxHeaderLength));
            if (advert.Text.Length > MaxTextLength)
                throw new ArgumentException(string.Format("Текст не должен быть длиннее {0} символов!", MaxTextLength));
        }
    }

    /// <summary>Текущее объявление (config\Advert.xml); смена объявления пересоздаёт главную страницу</summary>
    public static class AdvertWrapper
    {
        public static bool AdvertIsChanged { get; set; }

        public static void ChangeAdvert(Advert advert)
        {
            XmlFile.Save("config\\Advert.xml", advert);
            AdvertIsChanged = true;
        }
    }

    /// <summary>Привязка рекламных мест к провайдерам: клик по баннеру открывает платёж провайдеру</summary>
    public static class AdvertisingBinding
    {
        const string FileName = "config\\BannersBinding.xml";
        static SerializableDictionary<long, long> binding;

        static SerializableDictionary<long, long> Binding
        {
            get
            {
                if (binding == null)
                {
                    binding = new SerializableDictionary<long, long>();
                    try
                    {
                        if (File.Exists(XmlFile.PathOf(FileName)))
                            binding = XmlFile.Load<SerializableDictionary<long, long>>(FileName);
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("AdvertisingBinding", ex);
                    }
                }
                return binding;
            }
        }

        public static void SetBinding(Dictionary<long, long> newBinding)
        {
            binding = new SerializableDictionary<long, long>(newBinding ?? new Dictionary<long, long>());
            XmlFile.Save(FileName, binding);
        }

        public static bool IsExistsBinding(AdvertisingPlace place)
        {
            return Binding.ContainsKey((long)place);
        }

        public static long GetProviderBinding(AdvertisingPlace place)
        {
            return Binding[(long)place];
        }
    }

    /// <summary>Подготовка скачанных баннеров: файл места N копируется в Content\Banners как N.расширение</summary>
    public class AdvertisingBuilder
    {
        public void PrepareBanners(string tempDirectory, Dictionary<int, string> files, Theme theme)
        {
            string target = Path.Combine(Environment.CurrentDirectory, Path.Combine("Content", "Banners"));
            Directory.CreateDirectory(target);
            foreach (KeyValuePair<int, string> file in files)
            {
                string source = tempDirectory + file.Value;
                foreach (string old in Directory.GetFiles(target, file.Key + ".*"))
                    File.Delete(old);
                File.Copy(source, Path.Combine(target, file.Key + Path.GetExtension(source)), true);
            }
        }
    }

    /// <summary>Подготовка скачанных промо-баннеров: копируются в Content\Promo</summary>
    public class PromotionBuilder
    {
        public void PreparePromo(string directory)
        {
            string target = Path.Combine(Environment.CurrentDirectory, Path.Combine("Content", "Promo"));
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(directory))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
        }
    }

    public static class Advertising
    {
        /// <summary>Клики по рекламным баннерам (db\AdvertisingStatistic.xml) до отправки на сервер</summary>
        public static class AdvertisingStatistic
        {
            static readonly XmlList<AdvertisingStatisticCS> list = new XmlList<AdvertisingStatisticCS>("db\\AdvertisingStatistic.xml");

            public static void BannerStatisticIncrease(Theme theme, AdvertisingPlace place, DateTime time)
            {
                lock (list)
                {
                    list.Items.Add(new AdvertisingStatisticCS { Terminal = PersonData.Data == null ? 0 : PersonData.Data.Terminal_id, Theme = (int)theme, Place = (int)place, ClickDateTime = time });
                    list.Save();
                }
            }

            /// <summary>Есть неотправленная статистика</summary>
            public static bool NeedToSend()
            {
                lock (list) return list.Items.Count > 0;
            }
        }
    }
}
