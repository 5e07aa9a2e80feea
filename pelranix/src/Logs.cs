using System;
using System.IO;
using System.Text;

namespace pelranix
{
    /// <summary>
    /// Журналы программы в папке Logs рабочей директории: общий журнал за день
    /// (dd-MM-yyyy.txt, строки "[ЧЧ:мм:сс]текст"), журнал программиста за день
    /// (Programmer_dd-MM-yyyy.txt) и журнал исключений Error.txt.
    /// </summary>
    public static partial class Logs
    {
        private static readonly object sync = new object();

        public static void AddMessageToLog(string message)
        {
            Append(DateTime.Now.ToString("dd-MM-yyyy") + ".txt", message);
            RaiseAddLogEvent(message);
        }

        public static void AddToProgrammerLog(string message)
        {
            Append("Programmer_" + DateTime.Now.ToString("dd-MM-yyyy") + ".txt", message);
        }

        public static void AddToExceptionLog(Exception ex)
        {
            AddToExceptionLog(string.Empty, ex);
        }

        public static void AddToExceptionLog(string where, Exception ex)
        {
            Append("Error.txt", string.Format("{0} {1}{2}{3}", DateTime.Now.ToShortDateString(), where, Environment.NewLine, ex));
        }

        /// <summary>
        /// Запись в журнал не должна ронять вызывающего, поэтому ошибки записи глотаются.
        /// </summary>
        private static void Append(string fileName, string text)
        {
            AppendPlain(fileName, string.Format("[{0:HH:mm:ss}]{1}", DateTime.Now, text));
        }

        private static void AppendPlain(string fileName, string text)
        {
            try
            {
                lock (sync)
                {
                    var dir = Path.Combine(Environment.CurrentDirectory, "Logs");
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, fileName), text + Environment.NewLine, Encoding.Default);
                }
            }
            catch { }
        }
    }
}
