// Заменитель COM-библиотеки ADOX (Microsoft ADO Ext. for DDL and Security), которой нет вне Windows:
// только вызываемый Catalog.Create. Создаёт пустой файл базы по Data Source строки подключения;
// таблицы затем создаёт вызывающий через OLE DB.
using System;
using System.Data.Common;
using System.IO;

namespace ADOX
{
    public class Catalog
    {
        public object Create(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object source;
            if (!builder.TryGetValue("Data Source", out source) || string.IsNullOrEmpty(source as string))
                throw new ArgumentException("Data Source не задан", "connectionString");
            var path = (string)source;
            if (File.Exists(path))
                throw new IOException("База уже существует: " + path);
            File.Create(path).Dispose();
            return connectionString;
        }
    }
}
