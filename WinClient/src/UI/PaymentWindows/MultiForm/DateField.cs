/*
 * A multiform field for choosing a date. It writes the date into the account-number string in one
 * of three formats and reads it back from such a string. The picker only exists after ControlField
 * is read: before that, Value and AccountNumber return empty strings, while ReadableValue and
 * FillValue use the picker directly and need ControlField to have been read first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ClientServer;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    class DateField : BaseField
    {
        private tellaRex.DatePicker datePicker;

        /// <summary>
        /// Set in the constructor. It only controls how AccountNumber writes the date and where
        /// FillValue looks for its parts.
        /// </summary>
        private DateFormat dateFormat;

        public DateField(String name, String header = "", bool IsRequired = true, DateFormat dateFormat = DateFormat.Default)
        {
            this.Name = name;
            this.Header = header;
            this.IsRequired = IsRequired;
            this.dateFormat = dateFormat;
        }

        public override bool IsValid
        {
            get
            {
                // Any date passes, and IsRequired is not checked here.
                return true;
            }
        }

        public override string Value
        {
            get
            {
                if (datePicker == null)
                {
                    return String.Empty;
                }
                // Formatted with the current culture's short date pattern.
                return datePicker.SelectedDate.ToShortDateString();
            }
        }

        public override String AccountNumber
        {
            get
            {
                if (datePicker == null)
                {
                    return String.Empty;
                }

                // With 5 March 2024 selected, Default gives "day=5;month=3;year=2024;", without
                // the field name and without zero padding. DDMMYYYY gives Name plus
                // "=05.03.2024;", and YYYYMMDD gives Name plus "=2024.03.05T00:00:00;". Any other
                // format value gives an empty string.
                if (dateFormat == DateFormat.Default)
                {
                    return String.Format("day={0};month={1};year={2};",
                        datePicker.SelectedDate.Day, datePicker.SelectedDate.Month, datePicker.SelectedDate.Year);
                }
                else if (dateFormat == DateFormat.DDMMYYYY)
                {
                    return Name + "=" + datePicker.SelectedDate.ToString("dd.MM.yyyy") + ";";
                }
                else if (dateFormat == DateFormat.YYYYMMDD)
                {
                    return Name + "=" + datePicker.SelectedDate.ToString("yyyy.MM.dd") + "T00:00:00;";
                }
                return String.Empty;
            }
        }

        public override UIElement ControlField
        {
            get
            {
                // Each read builds a new picker and replaces the stored one, so a date chosen in
                // an earlier picker is lost.
                datePicker = new tellaRex.DatePicker();
                datePicker.PreviewKeyDown += new KeyEventHandler(field_PreviewKeyDown);
                datePicker.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                datePicker.CalendarTheme = "AeroNormal";
                datePicker.CalendarHeight = 180;
                datePicker.CalendarWidth = 190;
                datePicker.ButtonStyle = tellaRex.ButtonType.Image;
                // This display format is separate from dateFormat, which only affects the stored
                // string.
                datePicker.DateFormat = tellaRex.DateFormatType.MMMddyyyy;

                datePicker.Height = 24;
                datePicker.Background = Brushes.White;
                datePicker.Width = 160;

                return datePicker;
            }
        }

        public override string ReadableValue
        {
            get
            {
                return datePicker.SelectedDate.ToShortDateString();
            }
        }

        public override void FillValue(string accountNumber)
        {
            StringParser parser = new StringParser(accountNumber);

            // First tries a value stored under this field's own Name, as written by the DDMMYYYY
            // and YYYYMMDD formats.
            String str = parser.GetParamValue(this.Name);
            String strDay;
            String strMonth;
            String strYear;
            int day;
            int month;
            int year;

            if (!String.IsNullOrEmpty(str))
            {
                try
                {
                    // Expects dd.MM.yyyy positions; "05.03.2024" gives day 5, month 3, year 2024.
                    // A YYYYMMDD value is read from yyyy.MM.dd positions instead.
                    bool yearFirst = dateFormat == DateFormat.YYYYMMDD;
                    strDay = yearFirst ? str.Substring(8, 2) : str.Substring(0, 2);
                    strMonth = str.Substring(yearFirst ? 5 : 3, 2);
                    strYear = str.Substring(yearFirst ? 0 : 6, 4);

                    // Substring throws on a value that is too short, and the DateTime constructor
                    // throws on an impossible date such as 31.02.2024. The empty catch sends both
                    // cases on to the day/month/year keys below.
                    if (Int32.TryParse(strDay, out day) &&
                        Int32.TryParse(strMonth, out month) &&
                        Int32.TryParse(strYear, out year))
                    { 
                        datePicker.SelectedDate = new DateTime(year, month, day);
                        return;
                    }
                }
                catch { }
            }

            // Fallback for the Default format's keys. If any key is missing or not numeric,
            // TryParse fails and the picker keeps its current date.
            strDay = parser.GetParamValue("day");
            strMonth = parser.GetParamValue("month");
            strYear = parser.GetParamValue("year");

            if (Int32.TryParse(strDay, out day) &&
                Int32.TryParse(strMonth, out month) &&
                Int32.TryParse(strYear, out year))
            {
                // Not wrapped in a try block, so an impossible combination such as day=31;month=2
                // throws out of FillValue.
                datePicker.SelectedDate = new DateTime(year, month, day);
            }
        }
    }
}
