// Stand-in for the SMS gateway client Periphery.SMSCClient (an HTTP SMS service the kiosk cannot
// reach here): the member the kiosk calls. There is no gateway to send through, so each message
// goes into the outbox file Logs\sms_outbox.txt under the current directory, one line per message,
// and gets the next message id.
using System;
using System.IO;

namespace Periphery
{
    public class SMSCClient
    {
        static readonly object sync = new object();

        public static string OutboxPath
        {
            get { return Path.Combine(Path.Combine(Environment.CurrentDirectory, "Logs"), "sms_outbox.txt"); }
        }

        /// <summary>
        /// Ставит SMS в очередь отправки. Возвращает { id, количество SMS }; номер без цифр или
        /// пустой текст - { id, "-1" }.
        /// </summary>
        public string[] send_sms(string phones, string message, int translit, string time, int id, int format, string sender, string query)
        {
            string digits = string.Empty;
            foreach (char c in phones ?? string.Empty)
                if (char.IsDigit(c)) digits += c;
            if (digits.Length == 0 || string.IsNullOrEmpty(message))
                return new[] { id.ToString(), "-1" };

            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(OutboxPath));
                File.AppendAllText(OutboxPath, string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}{4}",
                    DateTime.Now, id, digits, message.Replace("\r", " ").Replace("\n", " "), Environment.NewLine));
            }
            // One SMS holds 70 Cyrillic characters.
            return new[] { id.ToString(), ((message.Length + 69) / 70).ToString() };
        }
    }
}
