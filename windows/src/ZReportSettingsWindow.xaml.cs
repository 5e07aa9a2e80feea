using pelranix;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для ZReportSettingsWindow.xaml
    /// </summary>
    public partial class ZReportSettingsWindow : Window
    {
        private ClientSettings settings;
        /// <summary>
        /// Zero value used as the reset value for z_time.
        /// </summary>
        private TimeSpan cond = new TimeSpan(0, 0, 0);
        private TimeSpan z_time;

        public ZReportSettingsWindow(ClientSettings cs)
        {
            InitializeComponent();
            settings = cs;
            button_.Content = "<";
        }


        private bool CheckTime(string raw_str, out TimeSpan ts)
        {            
            ts = cond;
            // Blanks count as zeros so a partly typed value can be validated, e.g. "1_:__:__" is
            // checked as "10:00:00".
            string str = raw_str.Replace('_', '0');

            return TimeSpan.TryParse(str, out ts);
        }

        private string ReplaceFirstSymbol(string str, char oldSymbol, string newSymbol)
        {
            string new_str = str;
            // Only the first occurrence is replaced. Without one the string comes back unchanged,
            // so a full field ignores further digits.
            int i = str.IndexOf(oldSymbol);
            if (i != -1)
            {
                new_str = str.Substring(0, i) + newSymbol + str.Substring(i + 1);
            }

            return new_str;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Получаем из sender объект класса Button
            Button currentButton = sender as Button;

            // Получаем значение, которе представляет соответствующая кнопка
            if (currentButton != null)
            {
                string currentButtonValue = currentButton.Content.ToString();

                // Если активна tbBegin, то в неё, на первую незаполненую позицию, записывается соответствующая кнопка
                if (tbBegin.IsFocused)
                {

                    // The digit is kept only if the result still parses as a time. Otherwise the
                    // field keeps its old text.
                    currentButtonValue = ReplaceFirstSymbol(tbBegin.Text, '_', currentButtonValue);
                    if (CheckTime(currentButtonValue, out z_time))
                    {
                        tbBegin.Text = currentButtonValue;
                    }
                }
                // Когда текстовое поле заполнено, становится видимой кнопка "Готово"
                
                if (!tbBegin.Text.Contains("_"))
                {
                    btnOk.Visibility = Visibility.Visible;
                }
                else
                {
                    btnOk.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки сброса текстового поля
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button__PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Если активна tbBegin, то заполняем её значением по умолчанию ("__:__:__")
            if (tbBegin.IsFocused)
            {
                tbBegin.Text = "__:__:__";
                z_time = cond;
            }

            // OK is hidden even when the field was not focused and kept its text.
            btnOk.Visibility = Visibility.Hidden;
        }

    }
}
