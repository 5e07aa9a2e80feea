/*
 * Plain settable data holder pairing a numeric ID with a name.
 */
namespace MusicTerminal
{
    public class Language
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
