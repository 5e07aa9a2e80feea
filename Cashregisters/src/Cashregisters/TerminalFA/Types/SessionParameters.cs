/*
 * Settable container for a session query result together with its error code.
 */
namespace Cashregisters.TerminalFA.Types
{
	public class SessionParameters
	{
		public ErrorCode Result { get; set; }

		public bool SessionIsOpen { get; set; }

		public int SessionNumber { get; set; }

		public int CheckNumber { get; set; }
	}
}
