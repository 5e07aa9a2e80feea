using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace pelranix
{
    /// <summary>Авторизационные данные терминала (config\person.dat, копия в backups\person.dat)</summary>
    public static class PersonData
    {
        [Serializable]
        public class PersonDataInfo
        {
            public string Login;
            public string Password;
            public long Terminal_id;
            public string PasswordMD5;
            public string Salt;

            /// <summary>Пароль для подписи запросов и ответов сервера: сервер знает MD5 пароля</summary>
            public string PasswordForSign { get { return PasswordMD5; } }

            /// <summary>Пароль для подписи объектов, которые терминал подписывает сам (тот же MD5 пароля)</summary>
            public string PasswordForSelfSignedObject { get { return PasswordMD5; } }
        }

        public static PersonDataInfo Data { get; private set; }

        public static void SaveData(string login, string password, long terminalId, string passwordMD, string salt)
        {
            PersonDataInfo data = new PersonDataInfo { Login = login, Password = password, Terminal_id = terminalId, PasswordMD5 = passwordMD, Salt = salt };
            DataFile.Save("person.dat", data);
            Data = data;
        }

        public static bool LoadData()
        {
            PersonDataInfo data = DataFile.Load<PersonDataInfo>("person.dat");
            if (data != null) Data = data;
            return data != null;
        }
    }

    /// <summary>Двоичные файлы данных терминала: config\NAME и его копия backups\NAME</summary>
    internal static class DataFile
    {
        internal static void Save(string name, object value)
        {
            foreach (string dir in new[] { "config", "backups" })
                using (FileStream fs = new FileStream(XmlFile.PathOf(dir + "\\" + name), FileMode.Create, FileAccess.Write))
                    new BinaryFormatter().Serialize(fs, value);
        }

        internal static T Load<T>(string name) where T : class
        {
            try
            {
                using (FileStream fs = new FileStream(XmlFile.PathOf("config\\" + name), FileMode.Open, FileAccess.Read))
                    return new BinaryFormatter().Deserialize(fs) as T;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Ошибка чтения " + name, ex);
                return null;
            }
        }
    }
}
