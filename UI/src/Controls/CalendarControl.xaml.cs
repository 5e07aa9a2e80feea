/*
 * A WPF calendar picker that shows one of three button panels and reports the picked value as a
 * string. The panels are four year buttons, twelve month buttons and thirty-one day buttons, and
 * each is shown or hidden by setting Visibility. The constructor labels the year buttons relative
 * to the current year. IsMonths and IsDay switch panels, and IsMonths(false) is the only shown
 * path back to the year panel. The three mouse-down handlers turn a button's Content into text and
 * raise the matching event. DefaultMonth and DefaultYear both work out the calendar month before
 * today's.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UI.Controls {
    /// <summary>
    ///     Логика взаимодействия для CalendarControl.xaml
    /// </summary>
    public partial class CalendarControl {
        /// <summary>
        /// Each event carries the clicked button's Content as text. For day and month buttons this
        /// is whatever the markup set; for year buttons it is the year digits set in the
        /// constructor.
        /// </summary>
        public event Action<string> DaySelected;
        public event Action<string> MonthSelected;
        public event Action<string> YearSelected;

        /// <summary>
        /// Runs InitializeComponent first, because b0 to b3 only exist once the markup is loaded.
        /// The year buttons then get a window of four years starting one year back, so current year
        /// Y gives Y-1, Y, Y+1 and Y+2.
        /// </summary>
        public CalendarControl() {
            InitializeComponent();
            // Content is given an int here rather than a string, so year_MouseDown gets its text
            // through ToString on the boxed int.
            var y = DateTime.Now.Year;
            b0.Content = (y - 1);
            b1.Content = (y);
            b2.Content = (y + 1);
            b3.Content = (y + 2);
        }

        /// <summary>
        /// True shows the month panel and hides the year and day panels. False shows the year panel
        /// and hides both the month and day panels. Because every group is set in both branches,
        /// the result does not depend on which panel was visible before.
        /// </summary>
        public void IsMonths(bool value) {
            if (value) { // Какой панели показывать
                b0.Visibility = Visibility.Hidden;
                b1.Visibility = Visibility.Hidden;
                b2.Visibility = Visibility.Hidden;
                b3.Visibility = Visibility.Hidden;
                b00.Visibility = Visibility.Visible;
                b01.Visibility = Visibility.Visible;
                b10.Visibility = Visibility.Visible;
                b11.Visibility = Visibility.Visible;
                b21.Visibility = Visibility.Visible;
                b20.Visibility = Visibility.Visible;
                b21.Visibility = Visibility.Visible;
                b30.Visibility = Visibility.Visible;
                b31.Visibility = Visibility.Visible;
                b40.Visibility = Visibility.Visible;
                b41.Visibility = Visibility.Visible;
                b50.Visibility = Visibility.Visible;
                b51.Visibility = Visibility.Visible;
                // All thirty-one day buttons are hidden here, so leaving day view for month view
                // does not leave day buttons on screen.
                b0000.Visibility = Visibility.Hidden;
                b0001.Visibility = Visibility.Hidden;
                b0002.Visibility = Visibility.Hidden;
                b0003.Visibility = Visibility.Hidden;
                b0010.Visibility = Visibility.Hidden;
                b0011.Visibility = Visibility.Hidden;
                b0012.Visibility = Visibility.Hidden;
                b0013.Visibility = Visibility.Hidden;
                b0020.Visibility = Visibility.Hidden;
                b0021.Visibility = Visibility.Hidden;
                b0022.Visibility = Visibility.Hidden;
                b0023.Visibility = Visibility.Hidden;
                b0030.Visibility = Visibility.Hidden;
                b0031.Visibility = Visibility.Hidden;
                b0032.Visibility = Visibility.Hidden;
                b0033.Visibility = Visibility.Hidden;
                b0040.Visibility = Visibility.Hidden;
                b0041.Visibility = Visibility.Hidden;
                b0042.Visibility = Visibility.Hidden;
                b0043.Visibility = Visibility.Hidden;
                b0050.Visibility = Visibility.Hidden;
                b0051.Visibility = Visibility.Hidden;
                b0052.Visibility = Visibility.Hidden;
                b0053.Visibility = Visibility.Hidden;
                b0060.Visibility = Visibility.Hidden;
                b0061.Visibility = Visibility.Hidden;
                b0062.Visibility = Visibility.Hidden;
                b0063.Visibility = Visibility.Hidden;
                b0070.Visibility = Visibility.Hidden;
                b0071.Visibility = Visibility.Hidden;
                b0072.Visibility = Visibility.Hidden;
            } else {
                // Year view: only b0 to b3 are made visible. The day and month groups below are
                // hidden, so this branch also resets the control after IsDay(true).
                b0.Visibility = Visibility.Visible;
                b1.Visibility = Visibility.Visible;
                b2.Visibility = Visibility.Visible;
                b3.Visibility = Visibility.Visible;
                b0000.Visibility = Visibility.Hidden;
                b0001.Visibility = Visibility.Hidden;
                b0002.Visibility = Visibility.Hidden;
                b0003.Visibility = Visibility.Hidden;
                b0010.Visibility = Visibility.Hidden;
                b0011.Visibility = Visibility.Hidden;
                b0012.Visibility = Visibility.Hidden;
                b0013.Visibility = Visibility.Hidden;
                b0020.Visibility = Visibility.Hidden;
                b0021.Visibility = Visibility.Hidden;
                b0022.Visibility = Visibility.Hidden;
                b0023.Visibility = Visibility.Hidden;
                b0030.Visibility = Visibility.Hidden;
                b0031.Visibility = Visibility.Hidden;
                b0032.Visibility = Visibility.Hidden;
                b0033.Visibility = Visibility.Hidden;
                b0040.Visibility = Visibility.Hidden;
                b0041.Visibility = Visibility.Hidden;
                b0042.Visibility = Visibility.Hidden;
                b0043.Visibility = Visibility.Hidden;
                b0050.Visibility = Visibility.Hidden;
                b0051.Visibility = Visibility.Hidden;
                b0052.Visibility = Visibility.Hidden;
                b0053.Visibility = Visibility.Hidden;
                b0060.Visibility = Visibility.Hidden;
                b0061.Visibility = Visibility.Hidden;
                b0062.Visibility = Visibility.Hidden;
                b0063.Visibility = Visibility.Hidden;
                b0070.Visibility = Visibility.Hidden;
                b0071.Visibility = Visibility.Hidden;
                b0072.Visibility = Visibility.Hidden;
                b00.Visibility = Visibility.Hidden;
                b01.Visibility = Visibility.Hidden;
                b10.Visibility = Visibility.Hidden;
                b11.Visibility = Visibility.Hidden;
                b21.Visibility = Visibility.Hidden;
                b20.Visibility = Visibility.Hidden;
                b21.Visibility = Visibility.Hidden;
                b30.Visibility = Visibility.Hidden;
                b31.Visibility = Visibility.Hidden;
                b40.Visibility = Visibility.Hidden;
                b41.Visibility = Visibility.Hidden;
                b50.Visibility = Visibility.Hidden;
                b51.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Only true does anything: it hides the year and month buttons and shows all thirty-one
        /// day buttons. False changes no visibility, so to leave day view a caller has to use
        /// IsMonths.
        /// </summary>
        public void IsDay(bool value) { // Отображение дней календаря
            // Hidden keeps the layout space of the hidden panels. This matters if the panels share
            // grid cells in the markup.
            if (value) {
                b0.Visibility = Visibility.Hidden;
                b1.Visibility = Visibility.Hidden;
                b2.Visibility = Visibility.Hidden;
                b3.Visibility = Visibility.Hidden;
                b00.Visibility = Visibility.Hidden;
                b01.Visibility = Visibility.Hidden;
                b10.Visibility = Visibility.Hidden;
                b11.Visibility = Visibility.Hidden;
                b21.Visibility = Visibility.Hidden;
                b20.Visibility = Visibility.Hidden;
                b21.Visibility = Visibility.Hidden;
                b30.Visibility = Visibility.Hidden;
                b31.Visibility = Visibility.Hidden;
                b40.Visibility = Visibility.Hidden;
                b41.Visibility = Visibility.Hidden;
                b50.Visibility = Visibility.Hidden;
                b51.Visibility = Visibility.Hidden;
                b0000.Visibility = Visibility.Visible;
                b0001.Visibility = Visibility.Visible;
                b0002.Visibility = Visibility.Visible;
                b0003.Visibility = Visibility.Visible;
                b0010.Visibility = Visibility.Visible;
                b0011.Visibility = Visibility.Visible;
                b0012.Visibility = Visibility.Visible;
                b0013.Visibility = Visibility.Visible;
                b0020.Visibility = Visibility.Visible;
                b0021.Visibility = Visibility.Visible;
                b0022.Visibility = Visibility.Visible;
                b0023.Visibility = Visibility.Visible;
                b0030.Visibility = Visibility.Visible;
                b0031.Visibility = Visibility.Visible;
                b0032.Visibility = Visibility.Visible;
                b0033.Visibility = Visibility.Visible;
                b0040.Visibility = Visibility.Visible;
                b0041.Visibility = Visibility.Visible;
                b0042.Visibility = Visibility.Visible;
                b0043.Visibility = Visibility.Visible;
                b0050.Visibility = Visibility.Visible;
                b0051.Visibility = Visibility.Visible;
                b0052.Visibility = Visibility.Visible;
                b0053.Visibility = Visibility.Visible;
                b0060.Visibility = Visibility.Visible;
                b0061.Visibility = Visibility.Visible;
                b0062.Visibility = Visibility.Visible;
                b0063.Visibility = Visibility.Visible;
                b0070.Visibility = Visibility.Visible;
                b0071.Visibility = Visibility.Visible;
                b0072.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Gives the lowercase Russian name of the month before the current one, read fresh from
        /// DateTime.Now on each get. In March, len goes 3 to 2 and the result is "февраль".
        /// </summary>
        public string DefaultMonth {
            get {
                // January wraps to 12 instead of dropping to 0, so the lookup below always finds
                // one of the twelve names.
                var len = DateTime.Now.Month;
                if (len == 1) {
                    len = 12;
                } else {
                    len -= 1;
                }
                // The separate ifs leave ret as the empty string only if len were outside 1 to 12.
                // After the wrap above, that cannot happen.
                var ret = "";
                if (len == 1) {
                    ret = "январь";
                }
                if (len == 2) {
                    ret = "февраль";
                }
                if (len == 3) {
                    ret = "март";
                }
                if (len == 4) {
                    ret = "апрель";
                }
                if (len == 5) {
                    ret = "май";
                }
                if (len == 6) {
                    ret = "июнь";
                }
                if (len == 7) {
                    ret = "июль";
                }
                if (len == 8) {
                    ret = "август";
                }
                if (len == 9) {
                    ret = "сентябрь";
                }
                if (len == 10) {
                    ret = "октябрь";
                }
                if (len == 11) {
                    ret = "ноябрь";
                }
                if (len == 12) {
                    ret = "декабрь";
                }
                return ret;
            }
        }

        /// <summary>
        /// The year that belongs with DefaultMonth. It is the current year, except in January, when
        /// the previous month is December of last year.
        /// </summary>
        public string DefaultYear {
            get {
                var len = DateTime.Now.Year;
                // Detects the January wrap by comparing DefaultMonth's text with the December name
                // rather than checking the month number. This calls DefaultMonth and reads the
                // clock again. In January the month becomes 12, the name is "декабрь" and one year
                // is subtracted. In any other month the year is returned as is.
                if (DefaultMonth == "декабрь") {
                    len -= 1;
                }
                return len.ToString();
            }
        }

        /// <summary>
        /// Raises DaySelected only when there is a subscriber and the sender is a Button. Any other
        /// sender is ignored without raising the event.
        /// </summary>
        private void day_MouseDown(object sender, MouseButtonEventArgs e) { // Выбранный день
            if (DaySelected != null) {
                var button = sender as Button;
                if (button != null) {
                    // Content.ToString() would throw if a day button had no Content. The handler
                    // relies on every button having a label.
                    DaySelected(button.Content.ToString());
                }
            }
        }

        /// <summary>
        /// Same pattern as day_MouseDown, but for month buttons. The event gets the month label
        /// text exactly as it appears on the button.
        /// </summary>
        private void month_MouseDown(object sender, MouseButtonEventArgs e) { // Выбранный месяц
            if (MonthSelected != null) {
                var button = sender as Button;
                if (button != null) {
                    MonthSelected(button.Content.ToString());
                }
            }
        }

        /// <summary>
        /// Same pattern for year buttons. The text comes from the int Content set in the
        /// constructor, for example the current year's digits for b1.
        /// </summary>
        private void year_MouseDown(object sender, MouseButtonEventArgs e) { // Выбранный год
            if (YearSelected != null) {
                var button = sender as Button;
                if (button != null) {
                    YearSelected(button.Content.ToString());
                }
            }
        }
    }
}
