using System.Data;
using System.IO;

namespace pelranix
{
    /// <summary>Белый и чёрный списки номеров (config\WhiteList.xml, config\BlackList.xml). Колонки: Number, Comment.</summary>
    public static class BlackAndWhiteLists
    {
        public static DataTable WhiteList = NewTable("WhiteList");
        public static DataTable BlackList = NewTable("BlackList");

        static DataTable NewTable(string name)
        {
            DataTable t = new DataTable(name);
            t.Columns.Add("Number", typeof(string));
            t.Columns.Add("Comment", typeof(string));
            t.PrimaryKey = new[] { t.Columns[0] };
            return t;
        }

        static string FileOf(DataTable t)
        {
            return XmlFile.PathOf("config\\" + t.TableName + ".xml");
        }

        /// <summary>Загрузка списков из файлов</summary>
        public static void Init()
        {
            foreach (DataTable t in new[] { WhiteList, BlackList })
            {
                t.Clear();
                if (File.Exists(FileOf(t)))
                    t.ReadXml(FileOf(t));
            }
        }

        public static void SaveData()
        {
            WhiteList.WriteXml(FileOf(WhiteList), XmlWriteMode.WriteSchema);
            BlackList.WriteXml(FileOf(BlackList), XmlWriteMode.WriteSchema);
        }

        public static void AddToWhiteList(string number, string comment) { WhiteList.Rows.Add(number, comment); }
        public static void AddToBlackList(string number, string comment) { BlackList.Rows.Add(number, comment); }
        public static bool ExistsInWhiteList(string number) { return WhiteList.Rows.Find(number) != null; }
        public static bool ExistsInBlackList(string number) { return BlackList.Rows.Find(number) != null; }

        public static void DeleteFromWhiteList(string number) { Delete(WhiteList, number); }
        public static void DeleteFromBlackList(string number) { Delete(BlackList, number); }

        static void Delete(DataTable t, string number)
        {
            DataRow row = t.Rows.Find(number);
            if (row != null) t.Rows.Remove(row);
        }
    }
}
