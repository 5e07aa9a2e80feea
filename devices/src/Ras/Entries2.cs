/*
 * Static helpers over the DotRas library that test for, hang up and open RAS connections.
 */
using System.Collections.ObjectModel;

namespace Ras
{
    public class Entries2
    {
        /// <summary>
        /// Returns true if any RAS connection is active, and also true if the query throws, so a
        /// failure reads the same as connections existing.
        /// </summary>
        public static bool Active_Connections_Exists()
        {
            try
            {
                using (DotRas.RasDialer raspad = new DotRas.RasDialer())
                {
                    ReadOnlyCollection<DotRas.RasConnection> connections = raspad.GetActiveConnections();
                    if (connections.Count != 0)
                        return true;

                    return false;
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Закрывает активные RAS-соединения
        /// </summary>
        public static bool Close_Active_Connections()
        {
            // Each connection gets up to two HangUp attempts. The first connection that fails both
            // ends the method with false, leaving any later ones connected. An exception also
            // gives false.
            try
            {
                using (DotRas.RasDialer raspad = new DotRas.RasDialer())
                {
                    ReadOnlyCollection<DotRas.RasConnection> connections = raspad.GetActiveConnections();

                    if (connections != null)
                    {
                        foreach (DotRas.RasConnection r in connections)
                        {
                            bool hg = r.HangUp();
                            if (hg == false) // 2-я попытка
                            {
                                hg = r.HangUp();
                                if (hg == false)
                                    return false;
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Открывает ras-соединение
        /// </summary>
        /// <param name="entryName"> Имя соединения</param>
        public static bool Dial(string entryName)
        {
            // Dials the named entry from the all-users phone book and waits for the result.
            // Exceptions from Dial are not caught here. Success means the returned handle is valid
            // and not closed.
            DotRas.RasDialer raspad = new DotRas.RasDialer();
            raspad.EntryName = entryName;
            raspad.PhoneBookPath = DotRas.RasPhoneBook.GetPhoneBookPath(DotRas.RasPhoneBookType.AllUsers);

            DotRas.RasHandle r = raspad.Dial();

            if (!r.IsInvalid && !r.IsClosed)
                return true;

            return false;
        }

    }
}
