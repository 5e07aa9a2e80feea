using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace pelranix
{
    /// <summary>Прогноз погоды для города терминала (один экземпляр на программу)</summary>
    public class WeatherManager
    {
        static readonly WeatherManager instance = new WeatherManager();

        public static WeatherManager Instance
        {
            get { return instance; }
        }

        public string City { get; private set; }

        /// <summary>Прогноз по дням; null, пока погода не получена</summary>
        public IList<WeatherItem> Weather { get; private set; }

        /// <summary>Показать или скрыть погоду на страницах</summary>
        public event Action<bool> onWeatherChanged;

        const string FileName = "config\\weather.xml";
        DateTime actualTime = DateTime.MinValue;

        WeatherManager()
        {
            try
            {
                if (File.Exists(XmlFile.PathOf(FileName)))
                    Apply(File.ReadAllText(XmlFile.PathOf(FileName)));
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Чтение погоды", ex);
            }
        }

        /// <summary>Время, на которое получен прогноз (DateTime.MinValue - прогноза нет)</summary>
        public DateTime GetActualWeatherTime()
        {
            return actualTime;
        }

        /// <summary>Новый прогноз с сервера (XML: Weather с атрибутами City и Time, по элементу Day на день)</summary>
        public void ReloadWeather(string xml)
        {
            Apply(xml);
            File.WriteAllText(XmlFile.PathOf(FileName), xml);
            VisualizeWeather(true);
        }

        void Apply(string xml)
        {
            WeatherData data;
            using (StringReader sr = new StringReader(xml))
                data = (WeatherData)new XmlSerializer(typeof(WeatherData)).Deserialize(sr);
            City = data.City;
            Weather = data.Days;
            actualTime = data.Time;
        }

        public void VisualizeWeather(bool show)
        {
            Action<bool> handler = onWeatherChanged;
            if (handler != null)
                handler(show);
        }
    }

    [XmlRoot("Weather")]
    public class WeatherData
    {
        [XmlAttribute] public string City { get; set; }
        [XmlAttribute] public DateTime Time { get; set; }
        [XmlElement("Day")] public List<WeatherItem> Days { get; set; }
    }

    /// <summary>Прогноз на один день: температура, ветер (м/с), давление (мм рт. ст.) и картинка</summary>
    public class WeatherItem
    {
        public DateTime Date { get; set; }
        public string MinT { get; set; }
        public string MaxT { get; set; }
        public string MinWind { get; set; }
        public string MaxWind { get; set; }
        public string MaxP { get; set; }
        public string Picture { get; set; }
    }
}
