/*
 * Dials and tracks dial-up connections through DotRas, using one dialer and one connection watcher
 * created once in the static constructor and shared by every call. Dial reads stored credentials
 * for an entry and dials through the all-users phone book, retrying through the per-user book on
 * one specific RAS error. Watcher events are re-raised as the class's own static events. The other
 * members hang up active connections, ping two fixed hosts, inspect network interfaces and read
 * phone-book entries, mostly turning failures into false, true, null or an empty string.
 */
using Ras;
using Ras.Connections;
using System;
using System.Linq;
using dRas = DotRas;
using System.Net;
using System.Net.NetworkInformation;



namespace devices
{
    public static class ConnectionWrapper
    {
        /// <summary>
        /// Shared by every call; Dial overwrites its EntryName and PhoneBookPath each time, so
        /// these values persist between calls.
        /// </summary>
        static dRas.RasDialer dialer;
        static dRas.RasConnectionWatcher watcher;

        
        static IPAddress _IPToPing = IPAddress.Parse("8.8.8.8");
        static IPAddress _IPToPing2 = IPAddress.Parse("77.88.8.8");


        static ConnectionWrapper()
        {
            dialer = new dRas.RasDialer();
            
             dialer.PhoneBookPath = dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.AllUsers);
            
            
            

            watcher = new dRas.RasConnectionWatcher();
            // Raising events is switched on before the handlers are attached, so events from that
            // point on reach the forwarding methods below.
            watcher.EnableRaisingEvents = true;
            watcher.Disconnected += new EventHandler<dRas.RasConnectionEventArgs>(watcher_Disconnected);
            watcher.Connected += new EventHandler<dRas.RasConnectionEventArgs>(watcher_Connected);
       
        }

        static void watcher_Connected(object sender, dRas.RasConnectionEventArgs e)
        {
            // Forwards to subscribers with the watcher, not the original sender, as sender; the
            // RAS event arguments pass through typed only as EventArgs.
            if (onConnectionOpen != null)
                onConnectionOpen(watcher, e);
        }

        static void watcher_Disconnected(object sender, dRas.RasConnectionEventArgs e)
        {
            if (onConnectionClosed != null)
                onConnectionClosed(watcher, e);
        }

        public static event EventHandler onConnectionClosed;
        public static event EventHandler onConnectionOpen;


        //проверяет наличие открытых соединений
        public static bool ActiveConnectionsExists
        {
            get {
                try
                {
                    var connecions = dialer.GetActiveConnections();
                    if (connecions.Count == 0)
                        return false;
                    else
                        return true;
                }
                catch { }
                return true; //если таки ошибка, то возвращаем что соединение есть
            }
        }

        /// <summary>
        /// закрывает связь
        /// </summary>
        public static bool CloseActiveConnections()
        {
            try
            {
                var connections = dialer.GetActiveConnections();
                if (connections != null)
                {
                    // A failed HangUp is retried once; a second failure returns false at once,
                    // leaving later connections in the list untouched. A null or empty list counts
                    // as success.
                    foreach (var con in connections)
                    {
                        var res = con.HangUp();
                        if (!res)
                        {
                            res = con.HangUp();
                            if (!res)
                                return false;
                        }
                    }
                }
            }
            catch { return false; }

            return true;

        }

        public static void CloseActiveConnections2()
        {
            try
            {
                Entries.HandUp();
            }
            catch { }


        }

        /// <summary>
        /// Выполняет дозвон
        /// </summary>
        /// <param name="entryName">Имя подключения</param>        

        public static bool Dial(string entryName)
        {
            try
            {
                dialer.EntryName = entryName;
                dialer.PhoneBookPath = dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.AllUsers);
                // Null when the entry cannot be found or reading fails, in which case the dialer
                // dials without explicit credentials.
                var credential = GetCredential(entryName);
                dRas.RasHandle handle;
                if (credential == null)
                    handle = dialer.Dial();
                else
                    handle = dialer.Dial(credential);
                // Success means the returned handle is neither invalid nor closed.
                if (!handle.IsInvalid && !handle.IsClosed)
                    return true;
                else
                    return false;
            }
            catch (dRas.RasException ex)
            {
                if (ex.ErrorCode == 623)//ошибка, которая возникает в случае, если выбрана не та телефонная книга. Подключение, помеченное как "для всех пользователей" был создано в другой телефонной книге
                {
                    try
                    {
                        // The retry switches only the dialer's book; GetCredential still opens the
                        // all-users book and only moves to the user book when the all-users book
                        // has no entries at all.
                        dialer.PhoneBookPath = dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.User);
                        var credential = GetCredential(entryName);
                        dRas.RasHandle handle;
                        if (credential == null)
                            handle = dialer.Dial();
                        else
                            handle = dialer.Dial(credential);
                        if (!handle.IsInvalid && !handle.IsClosed)
                            return true;
                        else
                            return false;
                    }
                    catch (System.RankException)
                    {
                        throw;
                    }
                    catch (Exception){ return false; }
                }
                // Rethrows any other RAS error out of Dial; the catch (Exception) clause of the
                // same try does not catch exceptions thrown from a sibling catch block.
                throw;
            }
            catch (Exception) { return false; }

        }

        /// <summary>
        /// выполняет пинг определенных адресов
        /// </summary>
        public static bool TestConnection()
        {
            bool result = false;
            try
            {
                var p = new Ping();
                // The second host is pinged only when the first one fails; any exception from
                // either send makes the result false.
                if (p.Send(_IPToPing).Status == IPStatus.Success)
                    result= true;
                else if (p.Send(_IPToPing2).Status == IPStatus.Success)
                    result=true;
                else result=false;
                p = null;

            }
            catch (Exception)
            {
                result=false;
            }
            return result;
        }


        public static bool GetIsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();

        }

        /// <summary>
        /// проверяет интерфейсы. Если работает модемное соединение, то возвращает true
        /// </summary>
        public static bool ModemNetworkIsAvailable
        {
            get
            {
                NetworkInterface[] netWorkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface netWorkInterface in netWorkInterfaces)
                {
                    // Only point-to-point interfaces that are up count; the first such interface
                    // returns true, and none found returns false.
                    if (netWorkInterface.NetworkInterfaceType == NetworkInterfaceType.Ppp &&
                        netWorkInterface.OperationalStatus == OperationalStatus.Up)
                        return true;
                }
                return false;
            }
        }


        public static string GetDeviceName(string entryName)
        {

            // Unlike the neighboring helpers, this lookup has no try block, so any exception
            // reaches the caller.
            var entry = RasEntry.GetEntry(entryName);

            return entry.DeviceName;
        }


        public static string GetNumberToDial(string entryName)
        {
            try
            {
                using (var book = new dRas.RasPhoneBook())
                {
                    book.Open(dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.AllUsers));
                    // Only the all-users book is searched; First throws when no entry has the
                    // name, and the catch turns that into an empty string.
                    dRas.RasEntry entry = book.Entries.First(x => x.Name == entryName);
                    return entry.PhoneNumber;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        static NetworkCredential GetCredential(string entryName)
        {
            try
            {
                using (var book = new dRas.RasPhoneBook())
                {
                    book.Open(dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.AllUsers));

                    // Falls back to the user book only when the all-users book is empty, not when
                    // it merely lacks this entry; in that case First throws and the method returns
                    // null.
                    if (book.Entries.Count == 0)
                        book.Open(dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.User));
                    dRas.RasEntry entry = book.Entries.First(x => x.Name == entryName);
                    return entry.GetCredentials();
                }
            }
            catch
            {
                return null;
            }
        }

    }
}
