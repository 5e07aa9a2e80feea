/*
 * Lets the user switch the scheduled monitor turn-off on or off and enter its begin and end times
 * with on-screen buttons. The constructor loads DoTurnOff, TurnOffBegin, TurnOffEnd and
 * TurnOffNextDay from a new ClientSettings. Time boxes use a "__:__:__" mask: digit buttons fill
 * the first blank of the focused box, and the "<" button clears it. After each change, Ok is shown
 * only when both boxes are complete and begin precedes end or next-day is set. Ok writes the
 * values back into the settings object and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для MonitorTurnOffWindow.xaml
    /// </summary>
    public partial class MonitorTurnOffWindow : Window
    {
        /// <summary>
        /// begin and end hold the last parsed times. cond is the zero TimeSpan, used as the "empty"
        /// marker.
        /// </summary>
        TimeSpan begin, end;
        TimeSpan cond;
        /// <summary>
        /// old keeps the DoTurnOff value from load time, so that unchecking can be saved.
        /// </summary>
        bool IsChecked, old, nextDay;
        pelranix.ClientSettings settings;
        public MonitorTurnOffWindow()
        {
            InitializeComponent();
            button_.Content = "<";
            settings = new pelranix.ClientSettings();
            IsChecked = old = settings.DoTurnOff;
            checkbox1.IsChecked = IsChecked;
            nextDay = settings.TurnOffNextDay;
            chNextDay.IsChecked = this.nextDay;
            if (!IsChecked)
            {
                sp.IsEnabled = tbBegin.IsEnabled = tbEnd.IsEnabled = false;
                chNextDay.Visibility = Visibility.Hidden;
            }
            begin = settings.TurnOffBegin;
            end = settings.TurnOffEnd;
            cond = new TimeSpan(0, 0, 0);
            // A stored 00:00:00 is shown as the empty mask.
            tbBegin.Text = begin == cond ? "__:__:__" : begin.ToString();
            tbEnd.Text = end == cond ? "__:__:__" : end.ToString();
        }

        #region Дополнительные функции
        /// <summary>
        /// Изменяем первый найденный символ на требуемый
        /// </summary>
        private string ReplaceFirstSymbol(string str, char oldSymbol, string newSymbol)
        {
            string result = str;
            int index = str.IndexOf(oldSymbol);
            if (index != -1)
            {
                // Example: ("1_:__:__", '_', "7") gives "17:__:__". A string without the symbol
                // comes back unchanged.
                result = str.Substring(0, index) + newSymbol + str.Substring(index + 1);
            }
            return result;
        }

        /// <summary>
        /// Преобразуем строку в TimeSpan с проверкой введенного значения
        /// </summary>
        private bool CheckTime(string raw_str, out TimeSpan ts)
        {
            ts = cond;
            // Blanks count as zeros, so partial input is checked as a whole time. For example,
            // "17:__:__" is parsed as "17:00:00".
            string str = raw_str.Replace('_', '0');
            return TimeSpan.TryParse(str, out ts);
        }
        #endregion
        private void button_backspace_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (checkbox1.IsChecked != null)
            {
                if (checkbox1.IsChecked.Value)
                {
                    this.IsChecked = true;
                    sp.IsEnabled = tbBegin.IsEnabled = tbEnd.IsEnabled = true;
                    chNextDay.Visibility = Visibility.Visible;
                }
            }
        }

        private void checkbox1_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsChecked = false;
            sp.IsEnabled = tbBegin.IsEnabled = tbEnd.IsEnabled = false;
            chNextDay.Visibility = Visibility.Hidden;
            // Only when turn-off was on at load does unchecking show Ok, so it can be switched off
            // without entering times.
            if (this.old)
            {
                btnOk.Visibility = Visibility.Visible;
            }
        }

        private void chNextDay_Unchecked(object sender, RoutedEventArgs e)
        {
            nextDay = false;
            // Without next-day, Ok needs both boxes complete and begin strictly before end. For
            // example, begin 22:00:00 with end 06:00:00 hides Ok.
            if (!tbBegin.Text.Contains("_") && !tbEnd.Text.Contains("_") && (begin < end))
            {
                btnOk.Visibility = Visibility.Visible;
                return;
            }
            btnOk.Visibility = Visibility.Hidden;
        }

        private void chNextDay_Checked(object sender, RoutedEventArgs e)
        {
            nextDay = true; ;
            if (!tbBegin.Text.Contains("_") && !tbEnd.Text.Contains("_"))
            {
                // nextDay was just set, so this reduces to both boxes being complete.
                if ((begin < end) || nextDay)
                {
                    btnOk.Visibility = Visibility.Visible;
                    return;
                }
            }
            btnOk.Visibility = Visibility.Hidden;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            settings.DoTurnOff = this.IsChecked;
            settings.TurnOffBegin = begin;
            settings.TurnOffEnd = end;
            // A begin before end fits within one day, so the next-day flag is stored as false
            // regardless of the check box.
            if (begin < end)
            {
                nextDay = false;
            }
            settings.TurnOffNextDay = nextDay;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Button senderButton = sender as Button;
            if (senderButton != null)
            {
                // The button's caption is the symbol typed into the mask.
                string newSymbol = senderButton.Content.ToString();
                //определяем к какому поля ввода относится клавиша 
                if (tbBegin.IsFocused)
                {
                    newSymbol = this.ReplaceFirstSymbol(tbBegin.Text, '_', newSymbol);
                    // CheckTime writes begin through its out parameter. The box text changes only
                    // when the filled-in string parses.
                    if (this.CheckTime(newSymbol, out begin))
                    {
                        tbBegin.Text = newSymbol;
                    }
                }
                else
                {
                    if (tbEnd.IsFocused)
                    {
                        newSymbol = this.ReplaceFirstSymbol(tbEnd.Text, '_', newSymbol);
                        if (this.CheckTime(newSymbol, out end))
                        {
                            tbEnd.Text = newSymbol;
                        }
                    }
                }
                // Same visibility rule for Ok as in the next-day handlers, applied after every key
                // press.
                if (!tbBegin.Text.Contains("_") && !tbEnd.Text.Contains("_"))
                {
                    if ((begin < end) || nextDay)
                    {
                        btnOk.Visibility = Visibility.Visible;
                        return;
                    }
                }
                btnOk.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Handler for the "&lt;" button: resets the focused box to the mask and its time to zero.
        /// Ok is hidden because that box is now incomplete.
        /// </summary>
        private void button__PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //определяем к какому поля ввода относится клавиша 
            if (tbBegin.IsFocused)
            {
                tbBegin.Text = "__:__:__";
                begin = cond;
            }
            else
            {
                if (tbEnd.IsFocused)
                {
                    tbEnd.Text = "__:__:__";
                    end = cond;
                }
            }
            btnOk.Visibility = Visibility.Hidden;
        }
    }

}
