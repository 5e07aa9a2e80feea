/*
 * Serializable news item with a title, a body text and a date.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class NewsLine
    {
        public String Title { get; set; }

        public String Text { get; set; }

        public DateTime Date { get; set; }
    }
}
