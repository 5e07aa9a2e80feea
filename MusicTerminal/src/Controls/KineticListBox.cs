/*
 * A ListBox whose template ScrollViewer scrolls by dragging and keeps coasting after release. On
 * Loaded it finds the template part named "Scroller" and creates an InertiaHandler with the
 * Friction value, which defaults to 0.95. A preview mouse-down over the scroller records the start
 * point and offset and marks the handler as dragging. Each move then scrolls by the pointer's
 * displacement. Mouse-up or leave hands control to the handler's timer. StopScrolling zeroes the
 * velocity, and Dispose stops that timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{
    public class KineticListBox : ListBox, IDisposable
    {
        #region private members

        ScrollViewer scrollViewer;
        InertiaHandler listBoxHandler;
        Point listBoxScrollStartPoint;
        double listBoxScrollStartOffset;

        #endregion

        #region ctors

        static KineticListBox()
        {
            // The theme style keyed to this type supplies the template, which must contain a
            // ScrollViewer named Scroller for Loaded to find it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KineticListBox), new FrameworkPropertyMetadata(typeof(KineticListBox)));
        }

        public KineticListBox()
        {
            Loaded += KineticListBox_Loaded;
        }


        

        void KineticListBox_Loaded(object sender, RoutedEventArgs e)
        {
            scrollViewer = Template.FindName("Scroller", this) as ScrollViewer;
            // Friction is copied once here, and the property has no change callback, so later
            // changes do not reach the handler.
            listBoxHandler = new InertiaHandler(scrollViewer) { Friction = Friction };
        }
        #endregion

        #region Dependency Registration

        public static readonly DependencyProperty FrictionProperty =
            DependencyProperty.Register("Friction", typeof(double), typeof(KineticListBox), new UIPropertyMetadata(0.95));

        public double Friction
        {
            get { return (double)GetValue(FrictionProperty); }

            set { SetValue(FrictionProperty, value); }
        }

        #endregion
        #region Public Members
        //override methods
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {

            base.OnPreviewMouseDown(e);
            // The handler is null until Loaded has run, so earlier presses are ignored.
            if (scrollViewer.IsMouseOver && listBoxHandler != null)
            {
                listBoxScrollStartPoint = e.GetPosition(scrollViewer);
                listBoxScrollStartOffset = scrollViewer.VerticalOffset;
                listBoxHandler.IsMouseUp = false;
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!listBoxHandler.IsMouseUp)
            {
                Point currentPosition = e.GetPosition(scrollViewer);
                var diff = listBoxScrollStartPoint.Y - currentPosition.Y;
                // Example: a start Y of 300, a start offset of 100 and a pointer now at 250 give a
                // diff of 50 and a target of 150.
                var target = listBoxScrollStartOffset + diff;

                // Keeps the handler's target in step, so the coasting continues from where the
                // drag ended.
                listBoxHandler.ScrollTarget = target;
                scrollViewer.ScrollToVerticalOffset(target);
            }
            ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            if (listBoxHandler != null)
            {
                listBoxHandler.IsMouseUp = true;
            }
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (listBoxHandler != null)
                listBoxHandler.IsMouseUp = true;
        }

        public void StopScrolling()
        {
            if (listBoxHandler != null)
            {
                listBoxHandler.Stop();
            }
        }

        public void Dispose()
        {
            if (listBoxHandler != null)
                listBoxHandler.Dispose();
        }

        #endregion
    }
}
