/*
 * Displays today's log file and then keeps appending lines as the logger raises AddLogEvent. The
 * constructor finds the file, reads it in blocks and queues each block on the dispatcher to be
 * appended at the end of LogText. Events arriving from other threads are marshalled onto the UI
 * thread by AddToLogTextboxText. Any failure while opening or reading is written to the exception
 * and programmer logs instead of being shown.
 */
using System;
using System.Windows.Documents;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using pelranix;

namespace windows
{
    public partial class LogsWindow : Window, ILogWindow
    {
        public LogsWindow(bool autoScrollingLog)
        {            
            InitializeComponent();
            StreamReader reader = null;
            try
            {
                // Subscribed before the file is read so lines written meanwhile are still
                // received; unsubscribed when the window closes.
                Logs.AddLogEvent += AddMessage_EventHandler;

                // The file is matched by the short date with dots turned into dashes, taking the
                // first file in the Logs folder whose path contains it. If none matches, filepath
                // stays the bare date text and opening it fails into the catch below.
                string filepath = DateTime.Now.ToShortDateString();
                filepath = filepath.Replace('.', '-');
                string[] logs = Directory.GetFiles(Environment.CurrentDirectory + "\\Logs\\");
                if (logs != null)
                {
                    foreach (string _fpath in logs)
                    {
                        if (_fpath.Contains(filepath))
                        {
                            filepath = _fpath;
                            break;
                        }
                    }
                }

                reader = new StreamReader(System.IO.File.Open(filepath, FileMode.Open), System.Text.Encoding.Default);
                FileInfo log = new FileInfo(filepath);
                long current_length = 0;
                int block_size = 0x4B400; //300Kb
                int read_length = block_size;

                while (!reader.EndOfStream)
                {
                    // Each block is the full block size except the last, which is cut to what
                    // remains of the FileInfo length.
                    read_length = block_size;
                    if ((log.Length - current_length) < read_length)
                        read_length = (int)(log.Length - current_length);

                    char[] read_buffer = new char[read_length];
                    current_length += reader.Read(read_buffer, 0, read_length);
                    // Newline characters are dropped from each block before display.
                    string currentLine = new string(read_buffer).Replace("\n", string.Empty);

                    // Queued at ApplicationIdle, so the blocks are appended after the constructor
                    // returns, in the order they were read.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        TextRange range = new TextRange(LogText.Document.ContentEnd, LogText.Document.ContentEnd);
                        range.Text = currentLine;
                    }), DispatcherPriority.ApplicationIdle);
                }

                LogText.Focusable = true;
                LogText.Focus();
                if (autoScrollingLog)
                    ScrollViewerElement.ScrollToEnd();
            }
            catch (Exception e)
            {
                Logs.AddToExceptionLog(e);
                Logs.AddToProgrammerLog("Не правильно работает фильтр для отображения логгирования");
            }
            finally
            {
                if (reader != null)
                    reader.Dispose();
            }
        }

        public void AddMessage_EventHandler(string line)
        {
            AddToLogTextboxText(line);
        }

        private void AddToLogTextboxText(string arg)
        {
            // Appends directly when on the UI thread; otherwise Dispatcher.Invoke re-enters this
            // method there and blocks the caller until it is done.
            if (this.Dispatcher.CheckAccess())
            {                
                LogText.AppendText(arg);
                ScrollViewerElement.ScrollToEnd();
            }
            else
            {
                MyEventHandlerStringArg d = new MyEventHandlerStringArg(AddToLogTextboxText);
                this.Dispatcher.Invoke(d, arg);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Close also runs OnClosed, which removes the handler once more.
            Logs.AddLogEvent -= AddMessage_EventHandler;
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            Logs.AddLogEvent -= AddMessage_EventHandler;
            base.OnClosed(e);
        }
    }
}
