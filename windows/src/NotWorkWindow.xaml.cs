/*
 * Window that, once loaded, sizes itself to its content, stays on top and starts a twenty-minute
 * timer. When the timer fires, the window is maximized, loses topmost, and the timer is stopped
 * and disposed. Clicking the four named corner borders appends digits 1–4 to a buffer that keeps
 * only the last six clicks. When the buffer equals a fixed code, an authorization dialog opens,
 * and after a successful login the delegate passed to the constructor is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using pelranix;

namespace windows
{
     /// <summary>
    /// Логика взаимодействия для NotWorkWindow.xaml
    /// </summary>
    public partial class NotWorkWindow : System.Windows.Window, IDisposable
    {
        private NotWorkWindow2 nww2;
        private System.Windows.Forms.Timer timer;
        public ShowMenuDelegate SecretMnuShow;

        /// <summary>
        /// Holds the most recent corner clicks, trimmed to the length of the code.
        /// </summary>
        string password = string.Empty;

       public NotWorkWindow(ShowMenuDelegate mnuDelegate)
        {
            InitializeComponent();
            SecretMnuShow = mnuDelegate;
            try
            {
 
                this.timer = new System.Windows.Forms.Timer();
                this.timer.Tick += new EventHandler(timer_Tick);
                // 1,200,000 ms is 20 minutes.
                this.timer.Interval = 1200000; //20 минут
            }
            catch (System.Exception ex)
            {
                Logs.AddToProgrammerLog("Окно BigInfoWindow. Проблемы с таймером");
                Logs.AddToExceptionLog(ex);
            }

        }

       private void timer_Tick(object sender, EventArgs e)
       {
           this.SizeToContent = System.Windows.SizeToContent.Manual;
           this.WindowState = System.Windows.WindowState.Maximized;
           Topmost = false;
           this.timer.Stop();
           // Dispose releases only the timer, not the window.
           this.Dispose();
       }

       public void Dispose()
       {
           if (timer != null)
           {
               timer.Dispose();
           }
       }
  
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            this.WindowState = System.Windows.WindowState.Normal;
            this.Topmost = true;
               this.timer.Start();
        }

        private void EnterCode(object sender, MouseButtonEventArgs e)
        {
	  
            string password1 = "143224";

            // The handler expects a Border as sender, otherwise the cast throws; a name that
            // matches no case leaves the buffer unchanged.
            System.Windows.Controls.Border button = (System.Windows.Controls.Border)sender;

            switch (button.Name)
            {
                case "LeftTop":
                    password += "1";
                    break;
                case "RightTop":
                    password += "2";
                    break;
                case "LeftBottom":
                    password += "3";
                    break;
                case "RightBottom":
                    password += "4";
                    break;
                default:
                    break;
            }
            // For example, "1432241" becomes "432241", so the code still matches when stray clicks
            // come before it.
            if (password.Length > password1.Length)
                this.password = password.Substring(password.Length - password1.Length, password1.Length);
            if (password == password1)
            {
                var AuthorizationWindow = new AuthorizationWindow();
                AuthorizationWindow.ShowDialog();
                // AuthSuccess is read from the AuthorizationWindow type after ShowDialog returns.
                if (windows.AuthorizationWindow.AuthSuccess == true)
                {
                    SecretMnuShow();
                }
            }             
        }
    }
}
