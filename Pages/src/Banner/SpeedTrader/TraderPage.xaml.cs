using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.SpeedTrader.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;

namespace Pages.Banner.SpeedTrader
{
    /// <summary>Игровой экран SpeedTrader: курс, график, сделки, чат</summary>
    public partial class TraderPage : Page, ISpeedTraderTrader
    {
        public event Action<ControlButton> onControlButtonClick;

        public TraderPage()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }

        ObservableCollection<Value> dataPoints;
        ObservableCollection<KeyValuePair<decimal, decimal>> profitPoints;
        ObservableCollection<KeyValuePair<decimal, decimal>> hallTopPoints;
        ObservableCollection<KeyValuePair<decimal, decimal>> hallBottomPoints;

        public void SetChatLastMessage(IList<string> messages)
        {
            chatList.ItemsSource = messages;
        }

        public void SetLoggedInUsers(IList<string> users)
        {
            usersList.ItemsSource = users;
        }

        /// <summary>Точки графика курса; график перерисовывается при каждом их изменении</summary>
        public void SetDataPoints(ObservableCollection<Value> points)
        {
            if (dataPoints != null)
                dataPoints.CollectionChanged -= DataPoints_CollectionChanged;
            dataPoints = points;
            if (dataPoints != null)
                dataPoints.CollectionChanged += DataPoints_CollectionChanged;
            DrawChart();
        }

        public void SetProfitPoints(ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            profitPoints = Follow(profitPoints, points);
            DrawChart();
        }

        public void SetHallTopPoints(ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            hallTopPoints = Follow(hallTopPoints, points);
            DrawChart();
        }

        public void SetHallBottomPoints(ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            hallBottomPoints = Follow(hallBottomPoints, points);
            DrawChart();
        }

        /// <summary>Подписка на изменения ряда: график перерисовывается при каждом его изменении</summary>
        ObservableCollection<KeyValuePair<decimal, decimal>> Follow(ObservableCollection<KeyValuePair<decimal, decimal>> old, ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            if (old != null)
                old.CollectionChanged -= DataPoints_CollectionChanged;
            if (points != null)
                points.CollectionChanged += DataPoints_CollectionChanged;
            return points;
        }

        public void VisualizeCreditBanner(bool visible)
        {
            creditText.Text = visible ? "Пополните счет игры кнопкой «Пополнить»" : string.Empty;
        }

        /// <summary>Отписывается от точек графика при уходе со страницы</summary>
        public void DisposeResources()
        {
            if (dataPoints != null)
                dataPoints.CollectionChanged -= DataPoints_CollectionChanged;
            dataPoints = null;
            profitPoints = Follow(profitPoints, null);
            hallTopPoints = Follow(hallTopPoints, null);
            hallBottomPoints = Follow(hallBottomPoints, null);
        }

        void DataPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Dispatcher.CheckAccess())
                DrawChart();
            else
                Dispatcher.BeginInvoke(new Action(DrawChart));
        }

        void DrawChart()
        {
            var line = new PointCollection();
            var points = dataPoints == null ? new List<Value>() : dataPoints.ToList();
            double min = 0, height = 1;
            if (points.Count > 1)
            {
                min = points.Min(p => p.YValue);
                double max = points.Max(p => p.YValue);
                height = max > min ? max - min : 1;
                for (int i = 0; i < points.Count; i++)
                    line.Add(new Point(i * chart.Width / (points.Count - 1), chart.Height - (points[i].YValue - min) / height * chart.Height));
            }
            rateLine.Points = line;
            profitLine.Points = SeriesLine(profitPoints, points.Count > 1, min, height);
            hallTopLine.Points = SeriesLine(hallTopPoints, points.Count > 1, min, height);
            hallBottomLine.Points = SeriesLine(hallBottomPoints, points.Count > 1, min, height);
        }

        /// <summary>Ряд в масштабе линии курса: ключ - доля ширины графика, значение - курс</summary>
        PointCollection SeriesLine(ObservableCollection<KeyValuePair<decimal, decimal>> series, bool scaled, double min, double height)
        {
            var line = new PointCollection();
            if (series != null && scaled)
                foreach (var p in series.ToList())
                    line.Add(new Point((double)p.Key * chart.Width, chart.Height - ((double)p.Value - min) / height * chart.Height));
            return line;
        }
    }
}
