using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace tellaRex
{
    /// <summary>
    /// Поле даты с кнопкой, открывающей календарь во всплывающем окне.
    /// Дата показывается в формате DateFormat; выбор в календаре меняет SelectedDate и закрывает окно.
    /// </summary>
    public class DatePicker : UserControl
    {
        readonly TextBox text = new TextBox { IsReadOnly = true, VerticalContentAlignment = VerticalAlignment.Center };
        readonly ToggleButton button = new ToggleButton { Content = "...", Width = 24 };
        readonly Calendar calendar = new Calendar();
        readonly Viewbox box = new Viewbox { Stretch = System.Windows.Media.Stretch.Fill };
        DateTime selectedDate = DateTime.Today;
        DateFormatType dateFormat;
        ButtonType buttonStyle;

        public DatePicker()
        {
            box.Child = calendar;
            var popup = new Popup { Child = box, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            popup.SetBinding(Popup.IsOpenProperty, new System.Windows.Data.Binding("IsChecked") { Source = button, Mode = System.Windows.Data.BindingMode.TwoWay });
            popup.Opened += (s, e) => { calendar.SelectedDate = selectedDate; calendar.DisplayDate = selectedDate; };
            calendar.SelectedDatesChanged += (s, e) =>
            {
                if (calendar.SelectedDate.HasValue && popup.IsOpen)
                {
                    SelectedDate = calendar.SelectedDate.Value;
                    popup.IsOpen = false;
                }
            };
            var panel = new DockPanel();
            DockPanel.SetDock(button, Dock.Right);
            panel.Children.Add(button);
            panel.Children.Add(popup);
            panel.Children.Add(text);
            Content = panel;
            Show();
        }

        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set { selectedDate = value; Show(); }
        }

        public DateFormatType DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; Show(); }
        }

        /// <summary>Image - обычная кнопка, Brush - кнопка закрашена фоном поля.</summary>
        public ButtonType ButtonStyle
        {
            get { return buttonStyle; }
            set
            {
                buttonStyle = value;
                if (value == ButtonType.Brush)
                    button.SetBinding(BackgroundProperty, new System.Windows.Data.Binding("Background") { Source = this });
                else
                    button.ClearValue(BackgroundProperty);
            }
        }

        /// <summary>Имя темы календаря (значение calteLix.Themes).</summary>
        public string CalendarTheme { get; set; }

        public double CalendarHeight
        {
            get { return box.Height; }
            set { box.Height = value; }
        }

        public double CalendarWidth
        {
            get { return box.Width; }
            set { box.Width = value; }
        }

        void Show()
        {
            text.Text = selectedDate.ToString(Formats[(int)dateFormat]);
        }

        static readonly string[] Formats =
        {
            "dddd, MMMM dd, yyyy", "MMM dd yyyy", "MM/dd/yyyy", "M/d/yyyy", "M/d/yy", "yy/MM/dd", "yyyy/MM/dd", "dd-MMM-yy", "dd-MMM-yyyy"
        };
    }
}
