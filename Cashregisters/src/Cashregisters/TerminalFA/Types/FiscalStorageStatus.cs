/*
 * Holds a parsed fiscal storage status reply. CurrentDocument, DocumentData and Flags remain raw
 * bytes for callers to interpret.
 */
using Cashregisters.TerminalFA.Types;

namespace Cashregisters.TerminalFA.Types
{
	internal class FiscalStorageStatus
	{
		public ErrorCode Result { get; set; }

		public FiscalStorageLifePhase LifePhase { get; set; }

		public byte CurrentDocument { get; set; }

		public byte DocumentData { get; set; }

		public bool SessionIsOpen { get; set; }

		public byte Flags { get; set; }
	}
}
