using System;
using System.Threading;

namespace Pages
{
    /// <summary>Режим таймера: один раз или периодически</summary>
    public enum TimerMode
    {
        OneShot,
        Periodic
    }

    /// <summary>
    /// Таймер страниц с шагом в миллисекундах. Tick приходит в потоке пула, а не в потоке
    /// интерфейса.
    /// </summary>
    public class MMTimer : IDisposable
    {
        private readonly object sync = new object();
        private Timer timer;

        public event EventHandler Tick;

        public TimerMode Mode { get; set; }

        /// <summary>Период в миллисекундах</summary>
        public int Period { get; set; }

        public MMTimer()
        {
            Mode = TimerMode.Periodic;
            Period = 1;
        }

        public void Start()
        {
            lock (sync)
            {
                Stop();
                timer = new Timer(OnTimer, null, Period, Mode == TimerMode.Periodic ? Period : Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void OnTimer(object state)
        {
            var handler = Tick;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
