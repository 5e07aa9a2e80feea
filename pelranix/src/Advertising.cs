using System;
using System.IO;

namespace pelranix
{
    /// <summary>Оформление (тема) интерфейса терминала</summary>
    public enum Theme
    {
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
