/*
 * Holds the fields of one lottery operation's result: success flag, ticket number and id, check
 * text, and draw id and time.
 */
using System;

namespace Integrator.States.Banner.StoLoto.StoLoto
{
    public class StoLotoResult
    {
        public bool Success { get; set; }
        public string TicketNumber { get; set; }
        public string TicketID { get; set; }
        public string CheckText { get; set; }

        public string DrawID { get; set; }
        public DateTime DrawTime { get; set; }
    }
}
