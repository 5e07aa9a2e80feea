/*
 * Holds what GetState parses from a status reply: result code, factory number, device clock, fatal
 * error flag and printer status.
 */
using System;

namespace Cashregisters.TerminalFA.Types
{
    internal class TerminalFAStatus
    {
        public ErrorCode Result { get; set; }
        public string FactoryNumber { get; set; }
        public DateTime CurrentDateTime { get; set; }
        public bool FatalErrors { get; set; }
        public TerminalFAPrinterStatus PrinterStatus { get; set; }
    }
}
