/*
 * Holds one shared Commission object built from XML. The static constructor reads
 * config\commission.xml under the current directory if that file exists. If the file is missing,
 * or reading or parsing fails, it falls back to an empty "<commissions></commissions>" document.
 * GetInstance returns the current object. CreateInstance replaces it with one built from new XML
 * and overwrites the file with that XML.
 */
using System;
using Comissions;
using System.IO;

namespace WinClient.Core
{
    /// <summary>
    /// билдинг комиссии
    /// </summary>
    public static class CommissionFactory
    {
        private static Comissions.Commission Commission { get; set; }

        /// <summary>
        /// Runs once, before the first use of the class, so GetInstance never sees an unset value
        /// unless a Commission constructor throws here.
        /// </summary>
        static CommissionFactory()
        {
            try
            {
                if (File.Exists(Environment.CurrentDirectory + "\\config\\commission.xml"))
                {
                    string xml = "";
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(Environment.CurrentDirectory + "\\config\\commission.xml");
                        xml = sr.ReadToEnd();
                        Commission = new Commission(xml);
                    }
                    finally
                    {
                        sr.Close();
                    }
                }
                else
                    Commission = new Commission("<commissions></commissions>");
            }
            catch
            {
                // Any exception, including a Commission constructor rejecting the file contents,
                // ends here with the empty document.
                Commission = new Commission("<commissions></commissions>");
            }
        }

        /// <summary>
        /// Получение объекта класса
        /// </summary>
        public static Comissions.Commission GetInstance()
        {
                return Commission;
        }

        /// <summary>
        /// Создание объекта класса объекта
        /// </summary>
        public static void CreateInstance(string xml)
        {
            // The in-memory object is replaced before the file is written, so if the write throws
            // the new object stays active and the exception reaches the caller; File.CreateText
            // also needs the config directory to already exist.
            Commission = new Commission(xml);
            StreamWriter sw = null;
            try
            {
                sw = File.CreateText(Environment.CurrentDirectory + "\\config\\commission.xml");
                sw.WriteLine(xml);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
        }

    }
}
