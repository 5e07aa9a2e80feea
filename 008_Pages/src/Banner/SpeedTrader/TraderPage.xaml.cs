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
            profitPoints = points;
        }

        public void SetHallTopPoints(ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            hallTopPoints = points;
        }

        public void SetHallBottomPoints(ObservableCollection<KeyValuePair<decimal, decimal>> points)
        {
            hallBottomPoints = points;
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
            profitPoints = null;
            hallTopPoints = null;
            hallBottomPoints = null;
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
            if (points.Count > 1)
            {
                double min = points.Min(p => p.YValue), max = points.Max(p => p.YValue);
                double height = max > min ? max - min : 1;
                for (int i = 0; i < points.Count; i++)
                    line.Add(new Point(i * chart.Width / (points.Count - 1), chart.Height - (points[i].YValue - min) / height * chart.Height));
            }
            rateLine.Points = line;
        }
    }
}
