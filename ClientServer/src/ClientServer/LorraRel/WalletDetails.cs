/*
 * Serializable wallet state: a decimal balance, an array of top provider strings and an
 * authentication ticket.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class WalletDetails
    {
        public Decimal Balance { get; set; }

        public String[] TopProviders { get; set; }

        public String AuthTicket { get; set; }
    }
}
