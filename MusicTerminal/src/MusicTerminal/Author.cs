/*
 * Holds an author's ID, name and observable song collection; Songs stays null until assigned.
 */
using System.Collections.ObjectModel;

namespace MusicTerminal
{
    public class Author
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public ObservableCollection<Song> Songs
        {
            get;
            set;

        }
    }
}
