/*
 * Drives kinetic scrolling of a ScrollViewer from a timer that ticks every 20 ms. While IsMouseUp
 * is false, each tick samples the pointer's Y position and stores the change since the last sample
 * as velocity. Once released, each tick scrolls to ScrollTarget, advances the target by velocity
 * and scales velocity by Friction. The coasting stops when velocity falls to 1 or below, or when
 * the scroller reaches an edge. The owner sets ScrollTarget during drags and toggles IsMouseUp,
 * and Dispose stops the timer.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Controls
{
    internal class InertiaHandler : IDisposable
    {

        #region Private Members
        double previousPoint;

        public double velocity;
        ScrollViewer scroller;

        DispatcherTimer animationTimer;

        #endregion

        #region public properties
        public bool IsMouseUp
        { get; set; }

        public double ScrollTarget
        { get; set; }

        public double Friction
        { get; set; }

        #endregion
        #region Public Methods
        public void Stop()
        {
            velocity = 0;
        }

        #endregion

        #region ctors
        public InertiaHandler(ScrollViewer scroller)
        {
            this.IsMouseUp = true;
            this.scroller = scroller;

            animationTimer = new DispatcherTimer(DispatcherPriority.Normal);
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);


            animationTimer.Tick += new EventHandler(HandleWorldTimerTick);
            animationTimer.Start();
        }
        #endregion
       
        private void HandleWorldTimerTick(object sender, EventArgs e)
        {
            if (!IsMouseUp)
            {
                double currentPoint = Mouse.GetPosition(scroller).Y;

                // Positive when the pointer moves up: a previous Y of 200 and a current Y of 180
                // give 20, so the offset grows and the content scrolls down.
                velocity = previousPoint - currentPoint;
                previousPoint = currentPoint;
                return;
            }

            if (Math.Abs(velocity) > 1)
            {
                if (velocity >= 0 && scroller.VerticalOffset >= scroller.ScrollableHeight)
                {
                    velocity = 0;
                }
                else if (velocity < 0 && scroller.VerticalOffset <= 0)
                {
                    velocity = 0;
                }
                else
                {
                    scroller.ScrollToVerticalOffset(ScrollTarget);
                    ScrollTarget = ScrollTarget + velocity;
                    // With Friction 0.95, a velocity of 20 becomes 19, then 18.05, and so on until
                    // it reaches 1. If Friction is left at 0, the motion stops after one step.
                    velocity = velocity * Friction;
                }

            }
        }

        public void Dispose()
        {
            animationTimer.Stop();
            animationTimer.Tick -= new EventHandler(HandleWorldTimerTick);
        }
    }

}
