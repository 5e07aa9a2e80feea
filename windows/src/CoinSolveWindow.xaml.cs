/*
 * Lets an operator exercise a coin acceptor. The window subscribes to the device's coin event,
 * shows its vendor information, and writes each accepted coin as a timestamped line into a
 * scrolling text box. Activation builds a background thread for the device's work cycle and starts
 * it only after the device reports that it activated. Deactivation raises the device's stop flag,
 * waits up to a second for that thread, then deactivates the device. Exit deactivates when needed
 * and unsubscribes from the coin event before closing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using devices;
using System.Threading;
using pelranix;


namespace windows
{
    public partial class CoinSolveWindow : Window
    {
        /// <summary>
        /// Device supplied by the caller. The window subscribes to its coin event and runs its work
        /// cycle but does not create it.
        /// </summary>
        private BaseCCTalkDevice coinAcceptor;
        /// <summary>
        /// Background thread running coinAcceptor.WorkCycle. It is rebuilt on every activation and
        /// joined on deactivation.
        /// </summary>
        private Thread CoinThread;

        public CoinSolveWindow(BaseCCTalkDevice coinSolve)
        {
            InitializeComponent();
            coinAcceptor = coinSolve;
            coinAcceptor.OnGetCoin += CoinSolveEvent;
            Load();
        }

        /// <summary>
        /// Загрузка данных монетоприемника.
        /// </summary>
        private void Load()
        {
            string vendorInfo;
            // When vendor information cannot be read, the title is left unchanged and the failure
            // is written to the window's log box.
            if (coinAcceptor.PrepareVendorInformation(out vendorInfo))
                tbTitle.Text = vendorInfo;
            else
                AddToLogTextboxText("Не удалось загрузить данные о монетоприемнике");
        }


        /// <summary>
        /// приготовление строки для вывода в TextBox.
        /// </summary>
        /// <param name="str">строка</param>
        /// <returns>приготовленая строка</returns>
        private string PrepareString(string str)
        {
            // Example: at 14:05:09 the text "ok" becomes "[14:05:09] ok" followed by CR LF, so
            // each entry lands on its own line.
            return string.Format("[{0:HH:mm:ss}] {1}\r\n", DateTime.Now, str);
        }


        /// <summary>
        /// безопасное добавление строчки к тексту TextBox'а
        /// </summary>
        /// <param name="str">Строка</param>
        private void AddToLogTextboxText(string str)
        {
            // Coin events can arrive from the worker thread. Off the UI thread, the method
            // re-enters itself synchronously through Dispatcher.Invoke; on the UI thread it
            // appends the line and scrolls to the newest entry.
            if (Dispatcher.CheckAccess())
            {
                LogText.Text += PrepareString(str);
                ScrollViewerElement.ScrollToEnd();
            }
            else
            {
                pelranix.MyEventHandlerStringArg d = new pelranix.MyEventHandlerStringArg(AddToLogTextboxText);
                Dispatcher.Invoke(d, new object[] { str });
            }
        }

        /// <summary>
        /// активирует монетоприемник
        /// </summary>
        internal void ActivateCoinAcceptor()
        {
            if (this.coinAcceptor != null)
            {
                try
                {
                    // A new Thread is created each time because a .NET thread cannot be started
                    // again once it has run. MustStop is cleared so the new work cycle is not told
                    // to stop.
                    ThreadStart ts = new ThreadStart(coinAcceptor.WorkCycle);
                    CoinThread = new Thread(ts);
                    // A background thread does not keep the process alive if the window closes
                    // while the cycle is still running.
                    CoinThread.IsBackground = true;
                    coinAcceptor.MustStop = false;
                }
                catch
                {
                    AddToLogTextboxText("Ошибка создания потока монетоприемника");
                }

                try
                {
                    // The thread was just created, so it is not alive and this is the normal path.
                    if (!CoinThread.IsAlive)
                    {
                        if (coinAcceptor.Activate())
                        {
                            AddToLogTextboxText("Монетоприемник успешно активирован");
                            btnActivateCS.IsEnabled = false;
                            btnDesActivateCS.IsEnabled = true;
                            // The thread starts only after the device has activated and the
                            // buttons have been swapped.
                            CoinThread.Start();
                        }
                        else
                        {
                            AddToLogTextboxText("Ошибка активации монетоприемника");
                            AddToLogTextboxText("Попытка програмной перезагрузки");
                            // On failure the device is reset and reinitialised, but the thread is
                            // not started and the buttons keep their state. The operator has to
                            // press Activate again.
                            coinAcceptor.Reset();
                            coinAcceptor.Init();
                        }
                    }
                }
                catch (Exception er)
                {
                    AddToLogTextboxText("Ошибка активации монетоприемника или запуска его потока");
                    Logs.AddToProgrammerLog("Ошибка активации монетоприемника или запуска его потока");
                    Logs.AddToExceptionLog(er);
                }
            }
        }

        /// <summary>
        /// деактивирует монетоприемник
        /// </summary>
        internal void DesactivateCoinAcceptor()
        {
            try
            {
                if (this.coinAcceptor != null)
                {
                    // The stop flag is raised before Join so the work cycle can observe it. Join
                    // waits at most one second, and the device is deactivated whether or not the
                    // thread has finished by then.
                    coinAcceptor.MustStop = true;
                    CoinThread.Join(1000);
                    if (coinAcceptor.DesActivate())
                    {
                        AddToLogTextboxText("Монетоприемник успешно деактивирован");
                        btnActivateCS.IsEnabled = true;
                        btnDesActivateCS.IsEnabled = false;
                    }
                    else
                    {
                        AddToLogTextboxText("Ошибка дезактивации монетоприемника");
                    }
                }
            }
            catch (Exception er)
            {
                // Failures here go only to the exception log, not to the window's text box.
                Logs.AddToExceptionLog(er);
            }
        }

        /// <summary>
        /// получение монеты
        /// </summary>
        /// <param name="sender">источник</param>
        /// <param name="args">аргумент события</param>
        private void CoinSolveEvent(object sender, EventArgs args)
        {
            if (args is CoinSolveEventArgsEx)
            {
                // The event value is cast to uint and shown as the coin's denomination. Any other
                // argument type is reported as unknown.
                uint value = (uint)((CoinSolveEventArgsEx)args).Value;
                AddToLogTextboxText(string.Format("Принята монета номиналом {0}р.", value));
            }
            else
            {
                AddToLogTextboxText("Неизвестный аргумент");
            }
        }

        private void btnActivateCS_Click(object sender, RoutedEventArgs e)
        {
            ActivateCoinAcceptor();
        }

        private void btnDesActivateCS_Click(object sender, RoutedEventArgs e)
        {
            DesactivateCoinAcceptor();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // An enabled Deactivate button is the state that means the acceptor is active, so
            // deactivation runs only then.
            if (btnDesActivateCS.IsEnabled)
                DesactivateCoinAcceptor();

            // The device object is owned elsewhere. The handler is removed so later coin events do
            // not reach this closed window.
            coinAcceptor.OnGetCoin -= CoinSolveEvent;
            Close();
        }
    }
}
