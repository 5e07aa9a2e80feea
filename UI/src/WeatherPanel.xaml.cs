/*
 * Code-behind for a panel that stacks weather entries: AddWeatherItem wraps each set of values in
 * a WeatherControl and appends it to sp1, and ClearWeatherItems empties sp1 again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace UI
{
    /// <summary>
    ///     Логика взаимодействия для WeatherPanel.xaml
    /// </summary>
    public partial class WeatherPanel
    {
        public WeatherPanel()
        {
            InitializeComponent();
        }

        public void AddWeatherItem(string city, DateTime date, string temperature, string pressure, string wind,
                                string img)
        {
            // A FileNotFoundException raised while building or adding the entry goes back to the
            // caller; any other exception is caught and dropped, so that entry is simply not
            // shown.
            try
            {
                var wi = new WeatherControl
                         {
                             City = city,
                             Date = date,
                             Temperature = temperature,
                             Pressure = pressure,
                             Wind = wind,
                             Img = img
                         };
                sp1.Children.Add(wi);
            }
            catch (FileNotFoundException ex)
            {
                throw ex;
            }
            catch
            {
            }
        }

        public void ClearWeatherItems()
        {
            sp1.Children.Clear();
        }
    }
}
