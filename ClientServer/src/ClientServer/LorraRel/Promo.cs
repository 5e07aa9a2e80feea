/*
 * Serializable promotional entry: the provider it belongs to, a title and a text.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class Promo
    {
        public String Provider { get; set; }

        public String Title { get; set; }

        public String Text { get; set; }
    }
}
