// Stand-in for the DotRas library (Windows RAS wrapper; no registry serves it): the members
// the devices part calls. Phone books are read from the rasphone.pbk files ([Entry] sections,
// PhoneNumber=, Device=); there is no RAS service to dial through, so Dial reports that.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;

namespace DotRas
{
    public enum RasPhoneBookType { AllUsers, User }

    public class RasException : Exception
    {
        public int ErrorCode { get; private set; }

        public RasException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    public class RasEntry
    {
        public string Name { get; internal set; }
        public string PhoneNumber { get; internal set; }
        internal string DeviceName { get; set; }

        /// <summary>Учётные данные в файле телефонной книги не хранятся</summary>
        public NetworkCredential GetCredentials()
        {
            return null;
        }
    }

    public class RasHandle
    {
        public bool IsInvalid { get; internal set; }
        public bool IsClosed { get; internal set; }
    }

    public class RasConnection
    {
        public bool HangUp()
        {
            return true;
        }
    }

    public class RasConnectionEventArgs : EventArgs
    {
    }

    public class RasConnectionWatcher
    {
        public bool EnableRaisingEvents { get; set; }
        public event EventHandler<RasConnectionEventArgs> Connected;
        public event EventHandler<RasConnectionEventArgs> Disconnected;
    }

    public class RasPhoneBook : IDisposable
    {
        public ICollection<RasEntry> Entries { get; private set; } = new List<RasEntry>();

        public static string GetPhoneBookPath(RasPhoneBookType type)
        {
            var root = Environment.GetFolderPath(type == RasPhoneBookType.AllUsers ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData);
            return Path.Combine(root, "Microsoft", "Network", "Connections", "Pbk", "rasphone.pbk");
        }

        public void Open(string path)
        {
            var entries = new List<RasEntry>();
            if (File.Exists(path))
                foreach (var raw in File.ReadAllLines(path))
                {
                    var line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        entries.Add(new RasEntry { Name = line.Substring(1, line.Length - 2) });
                    else if (entries.Count > 0 && line.StartsWith("PhoneNumber="))
                        entries[entries.Count - 1].PhoneNumber = line.Substring(12);
                    else if (entries.Count > 0 && line.StartsWith("Device="))
                        entries[entries.Count - 1].DeviceName = line.Substring(7);
                }
            Entries = entries;
        }

        public void Dispose()
        {
        }
    }

    public class RasDialer : IDisposable
    {
        public string EntryName { get; set; }
        public string PhoneBookPath { get; set; }

        /// <summary>Активных RAS-соединений без службы RAS нет</summary>
        public ReadOnlyCollection<RasConnection> GetActiveConnections()
        {
            return new List<RasConnection>().AsReadOnly();
        }

        public RasHandle Dial()
        {
            return Dial(null);
        }

        /// <summary>
        /// 623 - записи нет в этой телефонной книге; 711 - служба RAS недоступна
        /// </summary>
        public RasHandle Dial(NetworkCredential credential)
        {
            using (var book = new RasPhoneBook())
            {
                book.Open(PhoneBookPath);
                if (!book.Entries.Any(e => e.Name == EntryName))
                    throw new RasException(623, "Запись не найдена в телефонной книге: " + EntryName);
            }
            throw new RasException(711, "Служба удалённого доступа недоступна");
        }

        public void Dispose()
        {
        }
    }
}
