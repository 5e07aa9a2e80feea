using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RounderProgressBar
{
    /// <summary>
    /// Круглый индикатор хода работы: дуга по окружности, заполненная на Progress процентов (0-100).
    /// </summary>
    public class RounderProgressBarControl : UserControl
    {
        readonly Path arc = new Path { Stroke = Brushes.Orange, StrokeThickness = 6 };
        int progress;

        public RounderProgressBarControl()
        {
            var grid = new Grid();
            grid.Children.Add(new Ellipse { Stroke = Brushes.LightGray, StrokeThickness = 6 });
            grid.Children.Add(arc);
            Content = grid;
            SizeChanged += (s, e) => Draw();
        }

        public int Progress
        {
            set { progress = Math.Max(0, Math.Min(100, value)); Draw(); }
        }

        void Draw()
        {
            double r = Math.Max(0, Math.Min(ActualWidth, ActualHeight) / 2 - 3);
            double a = progress * 3.6 * Math.PI / 180;
            var start = new Point(r + 3, 3);
            var end = new Point(r + 3 + r * Math.Sin(a), r + 3 - r * Math.Cos(a));
            var fig = new PathFigure { StartPoint = start };
            fig.Segments.Add(new ArcSegment(progress >= 100 ? new Point(end.X - 0.01, end.Y) : end, new Size(r, r), 0, progress > 50, SweepDirection.Clockwise, true));
            arc.Data = new PathGeometry(new[] { fig });
        }
    }
}
