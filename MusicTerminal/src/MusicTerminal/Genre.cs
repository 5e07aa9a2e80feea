/*
 * A genre record with an ID, a name and its authors.
 */
using System.Collections.Generic;

namespace MusicTerminal
{
    public class Genre
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public List<Author> Authors { get; set; }
    }
}
