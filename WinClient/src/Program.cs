/*
 * Runs the application only when the named mutex can be taken at once. A second launch shows a
 * message and exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace WinClient
{
    public class Program
    {
        private static Mutex mutex = new Mutex(true, "{8F6F1AC4-B9F1-45fd-A8CF-72F0446BDE8F}");

        [STAThread]
        public static void Main(string[] args)
        {
            // A zero timeout makes WaitOne return immediately instead of blocking while another
            // instance holds the mutex.
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                App app = new App();
                app.Run();
                // Allow single instance code to run again
                mutex.ReleaseMutex();
            }
            else
            {
                MessageBox.Show("Приложение уже запущено!");
            }
        }
    }
}
