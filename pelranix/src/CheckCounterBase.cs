using System.IO;

namespace pelranix
{
    /// <summary>Счётчик чеков, напечатанных с последней установки рулона (config\CheckCounter.xml)</summary>
    public static class CheckCounterBase
    {
        const string FileName = "config\\CheckCounter.xml";

        public class CheckCounterInfo
        {
            public int Current;
            public int Maximum;

            /// <summary>Доля оставшихся чеков рулона (0..1)</summary>
            public double Percentage
            {
                get { return Maximum > 0 ? (double)(Maximum - Current) / Maximum : 0; }
            }
        }

        static CheckCounterInfo info;

        public static CheckCounterInfo Info
        {
            get
            {
                if (info == null && File.Exists(XmlFile.PathOf(FileName)))
                {
                    try { info = XmlFile.Load<CheckCounterInfo>(FileName); }
                    catch (System.Exception ex) { Logs.AddToExceptionLog("CheckCounterBase", ex); }
                }
                return info;
            }
        }

        /// <summary>Новый рулон: счётчик с нуля, новый максимум</summary>
        public static void RefreshCounter(int max)
        {
            info = new CheckCounterInfo { Current = 0, Maximum = max };
            XmlFile.Save(FileName, info);
        }

        public static void Increment()
        {
            if (Info == null) return;
            info.Current++;
            XmlFile.Save(FileName, info);
        }
    }
}
