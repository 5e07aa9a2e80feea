/*
 * Editor for the real fiscalization rules, where each rule pairs a provider group with a from–to
 * sum range. On open, Load takes the saved rules from RealFiscalSettingsManager, and Reload copies
 * them into RulesList. Add and Delete update the rules array and the list box together, so the
 * list shows what will be saved. The sum fields are typed with on-screen digit and backspace
 * buttons. The array is written back through RealFiscalSettingsManager.Save only when Exit is
 * clicked.
 */
using pelranix;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для RealFiscalizationSettingsWindow.xaml
    /// </summary>
    public partial class RealFiscalizationSettingsWindow : Window
    {
        /// <summary>
        /// Holds the rules being edited. Each add or delete replaces it with a new array instead of
        /// changing it in place, so the array taken from the settings manager is not altered before
        /// Save.
        /// </summary>
        Rule[] rules = new Rule[0];
        public RealFiscalizationSettingsWindow()
        {
            InitializeComponent();
            rules = new Rule[0];
            Load();
        }

        /// <summary>
        /// Falls back to an empty array when the settings file, RealFiscalization or Rules is
        /// missing. FiscalRules itself may still be null, and Reload and Add both check for that.
        /// </summary>
        void Load()
        {
            button_.Content = "<";
            if(RealFiscalSettingsManager.IsExistsSettingsFile)
            {
                if(RealFiscalSettingsManager.Instance.RealFiscalization != null)
                {
                    if(RealFiscalSettingsManager.Instance.RealFiscalization.Rules != null)
                    {
                        rules = RealFiscalSettingsManager.Instance.RealFiscalization.Rules.FiscalRules;
                    }
                    else
                    {
                        rules = new Rule[0];
                    }
                }
                else
                {
                    rules = new Rule[0];
                }
            }
            else
            {
                rules = new Rule[0];
            }
            Reload();
        }

        /// <summary>
        /// Rebuilds RulesList from rules in array order. Any exception is shown in a message box,
        /// so it does not propagate out of the constructor.
        /// </summary>
        void Reload()
        {
            try
            {
                RulesList.Items.Clear();
                if (rules != null)
                {
                    foreach (Rule r in rules)
                    {
                        RulesList.Items.Add(r);
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Saves first, then closes. A failed save is only logged, and the window still closes.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(rules != null)
                {
                    RealFiscalSettingsManager.Instance.Save(rules);
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("Ошибка сохранения настроек реальной фискализации");
            }
            Close();                        
        }

        /// <summary>
        /// Appends a validated rule and then resets the inputs for the next entry; for example, two
        /// existing rules become a new three-element array. Invalid input leaves both rules and the
        /// list unchanged.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)            
        {
            if (rules == null)
                rules = new Rule[0];
            int group;
            decimal A1, A2;
            if(CheckRecord(out group, out A1, out A2))
            {
                Rule rule = new Rule();
                rule.ProviderGroup = group;
                rule.SumFrom = A1;
                rule.SumTo = A2;
                rules = rules.Concat(new Rule[] { rule }).ToArray();
                RulesList.Items.Add(rule);
                providerGroup.SelectedIndex = -1;
                sumFrom.Text = sumTo.Text = string.Empty;
            }
        }

        /// <summary>
        /// The out values are preset so that they are defined on every false return. The group
        /// comes from the Tag of the selected ComboBoxItem, and a non-integer Tag fails without a
        /// message, while every other failure shows one.
        /// </summary>
        private bool CheckRecord(out int group, out decimal from, out decimal to)
        {
            group = -1;
            from = 0;
            to = 0;
            if (providerGroup.SelectedItem == null)
            {
                MessageBox.Show("Не указана группа");
                return false;
            }
            ComboBoxItem item = providerGroup.SelectedItem as ComboBoxItem;
            if (item == null)
            {
                MessageBox.Show("Не указана группа");
                return false;
            }
            if(!int.TryParse(item.Tag.ToString(), out group))
            {
                return false;
            }
            if(!decimal.TryParse(sumFrom.Text, out from))
            {
                MessageBox.Show("Неверное значение нач.суммы");
                return false;
            }
            if (!decimal.TryParse(sumTo.Text, out to))
            {
                MessageBox.Show("Неверное значение кон.суммы");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The index is read first and then used to remove that position from the list. The array
        /// drops the rule by reference, so a different rule instance with equal values stays.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            int index = RulesList.SelectedIndex;
            if (RulesList.SelectedItem != null)
            {
                Rule rule = RulesList.SelectedItem as Rule;
                RulesList.Items.RemoveAt(index);
                if (rule != null)
                    rules = rules.Where(r => (object)r != (object)rule).ToArray();
            }
        }

        /// <summary>
        /// Clears the inputs without changing rules.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            providerGroup.SelectedIndex = -1;
            sumFrom.Text = sumTo.Text = string.Empty;
        }

        /// <summary>
        /// Shared by the digit buttons: the pressed button's caption is appended to whichever sum
        /// field has focus, and nothing happens when neither field has focus.
        /// </summary>
        private void button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Button bt = sender as Button;
            if (bt != null)
            {
                string s = bt.Content.ToString();
                if (sumFrom.IsFocused)
                {
                    sumFrom.Text += s;
                }
                else if (sumTo.IsFocused)
                {
                    sumTo.Text += s;
                }
            }
        }

        /// <summary>
        /// Backspace for the sum fields. Text longer than one character loses its last character,
        /// so "125" becomes "12". A single character, or empty text, becomes empty, which also
        /// avoids calling Substring with a negative length.
        /// </summary>
        private void button__PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sumFrom.IsFocused)
            {
                if (sumFrom.Text.Length > 1)
                {
                    sumFrom.Text = sumFrom.Text.Substring(0, sumFrom.Text.Length - 1);
                }
                else
                {
                    sumFrom.Text = string.Empty;
                }
            }
            else if (sumTo.IsFocused)
            {
                if (sumTo.Text.Length > 1)
                {
                    sumTo.Text = sumTo.Text.Substring(0, sumTo.Text.Length - 1);
                }
                else
                {
                    sumTo.Text = string.Empty;
                }
            }
        }
    }
}
