/*
 * Shows a countdown message that drops by one each second, driven by a Windows Forms timer. When
 * the count reaches zero it logs that the time ran out, stops and disposes the timer, and closes
 * the window. Failures while setting up the timer are logged instead of propagating out of the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using devices;
using windows;
using System.Threading;
using pelranix;

namespace windows
{
    public partial class BigInfoWindow :Window, IDisposable
    {

        /// <summary>
        /// Seconds left. The tick handler lowers it by one and InfoText shows the new value.
        /// </summary>
        private int fulltime; 
        private System.Windows.Forms.Timer timer;

        public BigInfoWindow(int time)
        {
            InitializeComponent();
            try
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Interval = 1000;
                fulltime = time;
                InfoText.Text = "Клиент будет перезапущен через " + fulltime + " секунд";
                timer.Start();
            }
            catch (Exception er)
            {
                Logs.AddToProgrammerLog("Окно BigInfoWindow. Проблемы с таймером");
                Logs.AddToExceptionLog(er);
            }
        }

        /// <summary>
        /// Example: with time 3, the ticks show 2, 1 and 0. The fourth tick, about four seconds
        /// after start, finds zero and shuts the window down.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            if (fulltime > 0)
            {
                fulltime--;
                InfoText.Text = "Клиент будет перезапущен через " + fulltime + " секунд";
            }
            else
            {
                Logs.AddToProgrammerLog("Не удалось перезапустить клиент в течение " + fulltime + " секунд");
                // Stopping first means no further ticks are raised while the window is disposing
                // and closing.
                timer.Stop();
                Dispose();
                Close();
            }
        }

        /// <summary>
        /// Also reached from the tick handler just before Close. The null check covers a
        /// constructor that failed before the timer existed.
        /// </summary>
        public void Dispose()
        {
            if (timer != null)
                timer.Dispose();
        }
    }
}
