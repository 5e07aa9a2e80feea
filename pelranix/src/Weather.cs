using System;
using System.Collections.Generic;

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

        public void VisualizeWeather(bool show)
        {
            Action<bool> handler = onWeatherChanged;
            if (handler != null)
                handler(show);
        }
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
