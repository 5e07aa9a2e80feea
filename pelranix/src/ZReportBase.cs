using System.IO;

namespace pelranix
{
    /// <summary>Сведения о Z-отчётах в буфере ККМ (config\ZReport.xml)</summary>
    public static class ZReportBase
    {
        const string FileName = "config\\ZReport.xml";

        public class ZReportInfoData
        {
            public int ReportsInBuffer;
            /// <summary>Дата последнего снятого Z-отчёта</summary>
            public System.DateTime LastReportDate;
        }

        public static ZReportInfoData ZReportInfo = File.Exists(XmlFile.PathOf(FileName)) ? XmlFile.Load<ZReportInfoData>(FileName) : new ZReportInfoData();

        public static void Save()
        {
            XmlFile.Save(FileName, ZReportInfo);
        }
    }
}
