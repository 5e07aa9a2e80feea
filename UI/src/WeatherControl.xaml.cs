/*
 * Displays a weather summary: a city label, a date line with a part-of-day suffix, text fields for
 * temperature, pressure and wind, and an icon loaded by file name from a Weather folder under the
 * current directory. Setters write straight to the named controls; only Date and Img keep their
 * own backing fields.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System;

namespace UI
{
    /// <summary>
    /// Interaction logic for WeatherControl.xaml
    /// </summary>
    public partial class WeatherControl : UserControl
    {
        readonly string PATH = Environment.CurrentDirectory + "\\Content\\Weather";
        /// <summary>
        /// The field starts at the current time, but tbDate is filled only when the Date setter
        /// runs.
        /// </summary>
        DateTime date = DateTime.Now;
        string img = string.Empty;

        public string City
        {
            get
            { return lblCity.Content == null ? null : lblCity.Content.ToString(); }
            set
            { lblCity.Content = value; }
        }
        public DateTime Date
        {
            get
            { return date; }
            set
            {
                date = value;
                var time = string.Empty;
                // Hours 0–3, 4–9, 10–15 and 16–21 each get a suffix, while 22 and 23 get none; for
                // example, 14:00 falls in the third range.
                if (date.Hour <= 3)
                    time = ", ночь";
                else
                    if (date.Hour <= 9)
                        time = ", утро";
                    else
                        if (date.Hour <= 15)
                            time = ", день";
                        else
                            if (date.Hour <= 21)
                                time = ", вечер";
                // The "ddd" day name follows the current culture.
                tbDate.Text = date.ToString("ddd, dd.MM.yyyy") + time;
                
            }
        }
        public string Temperature
        {
            get
            { return tbTemperature.Text; }
            set
            { tbTemperature.Text = value; }
        }
        public string Pressure
        {
            get
            { return tbPressure.Text; }
            set
            { tbPressure.Text = value; }
        }
        public string Wind
        {
            get
            { return tbWind.Text; }
            set
            { tbWind.Text = value; }
        }
        public string Img
        {
            get
            { return img; }
            set
            {
                img = value;
                // A null or empty name only updates the field and leaves the previous icon shown;
                // a load failure is swallowed the same way.
                if (!string.IsNullOrEmpty(img))
                    try 
                    {
                        imgSun.Source = new BitmapImage(new Uri(System.IO.Path.Combine(PATH, img)));
                    }
                    catch { }
            }
        }

        public WeatherControl()
        {
            InitializeComponent();
            // A missing footer file is rethrown to the caller, while any other load failure is
            // ignored.
            try
            {
                imgFooter.Source = new BitmapImage(new Uri(System.IO.Path.Combine(PATH, "footer.png")));
            }
            catch(FileNotFoundException fnfe)
            {
                throw fnfe;
            }
            catch
            { }
        }
    }
}
