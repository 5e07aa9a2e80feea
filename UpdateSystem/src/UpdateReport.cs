using System;

namespace UpdateSystem
{
    /// <summary>
    /// Отчет об одном запуске обновления.
    /// </summary>
    [Serializable]
    public class UpdateReport
    {
        public DateTime StartUpdateTime { get; set; }
        public DateTime EndUpdateTime { get; set; }
        public string FtpAdress { get; set; }
        public string Directory { get; set; }
        public int MaxUpdateDuration { get; set; }
        public int TotalFileCount { get; set; }
        public int InUpdateFileCount { get; set; }
        public int DownloadedFileCount { get; set; }
        public long DownloadedFileSize { get; set; }
        public bool UpdateResult { get; set; }
        public int ErrorNumber { get; set; }
        public string ErrorComment { get; set; }
        public string ErrorExtensionData { get; set; }
    }
}
