using System;
using System.IO;
using System.Xml.Serialization;

namespace UpdateSystem
{
    /// <summary>
    /// Хранит отчет о текущем обновлении в файле рабочей папки, чтобы спутник мог его закрыть.
    /// </summary>
    public static class UpdateReporter
    {
        private const string ReportFile = "UpdateReport.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(UpdateReport));
        private static UpdateReport currentReport;

        public static UpdateReport CurrentReport
        {
            get
            {
                if (System.IO.File.Exists(ReportPath))
                {
                    try
                    {
                        using (FileStream fs = System.IO.File.OpenRead(ReportPath))
                            currentReport = (UpdateReport)serializer.Deserialize(fs);
                    }
                    catch
                    {
                    }
                }
                return currentReport;
            }
        }

        private static string ReportPath
        {
            get { return Path.Combine(Environment.CurrentDirectory, ReportFile); }
        }

        public static void Add(UpdateReport report)
        {
            currentReport = report;
            Serialize();
        }

        public static void Serialize()
        {
            if (currentReport == null)
                return;
            using (FileStream fs = System.IO.File.Create(ReportPath))
                serializer.Serialize(fs, currentReport);
        }
    }
}
