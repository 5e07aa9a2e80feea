/*
 * Serializable record of a name, a phone and a decimal sum, with no logic.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class FiscalSubject
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public decimal Sum { get; set; }
    }
}
