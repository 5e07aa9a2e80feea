// Stand-in for Ras.Connections (phone-book entry lookup): the device of a dial-up entry,
// read from the all-users phone book, then the user's.
using System.Linq;
using DotRas;

namespace Ras.Connections
{
    public class RasEntry
    {
        public string DeviceName { get; private set; }

        public static RasEntry GetEntry(string name)
        {
            foreach (var type in new[] { RasPhoneBookType.AllUsers, RasPhoneBookType.User })
                using (var book = new RasPhoneBook())
                {
                    book.Open(RasPhoneBook.GetPhoneBookPath(type));
                    var entry = book.Entries.FirstOrDefault(e => e.Name == name);
                    if (entry != null)
                        return new RasEntry { DeviceName = entry.DeviceName };
                }
            return null;
        }
    }
}
