/*
 * CCNet validator state bytes, with a separate 0x80–0x82 group for escrow, stacked and returned,
 * and the command kinds Simple, ESC, DLE and NAK.
 */
using System.Timers;
using System.IO.Ports;

namespace devices
{
	public enum CCNetState : byte
	{
		//Default states
		POWER_UP = 0x10,
		INITIALIZE = 0x13,
		IDLING = 0x14,
		ACCEPTING = 0x15,
		STACKING = 0x17,
		DISABLED = 0x19,
		REJECTING = 0x1C,

		//Additional states
		CASSETE_FULL = 0x41,
		DROP_CASSETE = 0x42,
		JAM_ACCEPTOR = 0x43,
		JAM_STACKER = 0x44,
		ESCROW = 0x80, //nominal is waited for staning
		STACKED = 0x81,
		RETURNED = 0X82,
	}

	enum CommandType
	{
		Simple,
		ESC,
		DLE,

		NAK,
	}
}
