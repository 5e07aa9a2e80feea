/*
 * Holds one string value under a string name; both properties start null.
 */
using System.Xml.Serialization;

namespace MusicTerminal
{
    public class State
    {
        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
    }
}
