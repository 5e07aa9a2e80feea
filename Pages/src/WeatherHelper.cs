/*
 * Shows or hides a weather panel depending on whether an advertising provider is enabled for a
 * place, running every panel change through the panel's Dispatcher. VisualizeWeather reads the
 * city and forecast items from WeatherManager.Instance on the calling thread, then hands them to
 * weatherUpdateHadler inside Dispatcher.Invoke, which rebuilds the panel rows. HideWeather only
 * clears the rows. Exceptions in the public methods are logged, not rethrown.
 */
using System;
using System.Collections.Generic;

using pelranix;

namespace Pages
{
	
    public static class WeatherHelper
    {

        public static void VisualizeWeather(AdvertisingPlace place, Theme theme, UI.WeatherPanel panel)
        {
            try
            {
                AdvertisingProvider provider = AdvertisingProviderFactory.GetInstance(theme);

                // Weather is shown only when the provider is not enabled for this place; otherwise
                // the panel is hidden.
                if (!provider.IsEnable(place))
                {
                    // City and items are read before Invoke, so the delegate uses these captured
                    // values.
                    string city = WeatherManager.Instance.City;
                    IList<WeatherItem> items = WeatherManager.Instance.Weather;

                    panel.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
                    {
                        weatherUpdateHadler(panel, city, items);
                    })
                    );
                }
                else
                {
                    panel.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
                    {
                        panel.Visibility = System.Windows.Visibility.Hidden;
                    })
                    );
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при визуализации погоды. " + ex.ToString());
            }
        }

        public static void HideWeather(UI.WeatherPanel panel)
        {
            try
            {
                panel.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
                {
                    panel.ClearWeatherItems();
                })
                );
            }
            catch 
            {
                Logs.AddToProgrammerLog("Ошибка при снятии погоды");
            }
        }

        private static void weatherUpdateHadler(UI.WeatherPanel panel, string city, IList<WeatherItem> items)
        {
            string wind;
            string p;
            string temp;
            // A null or empty list clears the rows but leaves Visibility as it was.
            if (items != null && items.Count > 0)
            {
                panel.ClearWeatherItems();

                foreach (WeatherItem item in items)
                {
                    temp = string.Empty;
                    // Non-negative values get a leading plus: MinT "-2" and MaxT "5" give
                    // "-2...+5", and "0" gives "+0".
                    if (!item.MinT.StartsWith("-"))
                    {
                        temp = "+" + item.MinT + "...";
                    }
                    else
                    {
                        temp = temp + item.MinT + "...";
                    }

                    if (!item.MaxT.StartsWith("-"))
                    {
                        temp = temp + "+" + item.MaxT;
                    }
                    else
                    {
                        temp += item.MaxT;
                    }

                    wind = item.MinWind + "-" + item.MaxWind + " м/с";
                    p = item.MaxP + "мм. рт. ст.";
                    panel.AddWeatherItem(city, item.Date, temp, p, wind, item.Picture);
                }

                // Set only after the loop, so the panel becomes visible only when rows were added.
                panel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                panel.ClearWeatherItems();
            }
        }

    }
}
