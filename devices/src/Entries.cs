using System.Linq;
using dRas = DotRas;

namespace devices
{
    /// <summary>
    /// Записи удалённого доступа (телефонные книги RAS)
    /// </summary>
    public static class Entries
    {
        /// <summary>
        /// Разрывает все активные RAS-соединения
        /// </summary>
        public static void HandUp()
        {
            Ras.Entries2.Close_Active_Connections();
        }

        /// <summary>
        /// Имена подключений из книг всех пользователей и текущего пользователя
        /// </summary>
        public static string[] Get_Connections_Names()
        {
            using (var all = new dRas.RasPhoneBook())
            using (var user = new dRas.RasPhoneBook())
            {
                all.Open(dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.AllUsers));
                user.Open(dRas.RasPhoneBook.GetPhoneBookPath(dRas.RasPhoneBookType.User));
                return all.Entries.Concat(user.Entries).Select(x => x.Name).Distinct().ToArray();
            }
        }
    }
}
