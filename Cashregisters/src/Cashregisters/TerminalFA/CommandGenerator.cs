/*
 * Builds an outgoing frame from two fixed start bytes, a big-endian length, the command byte,
 * optional data, and a CRC16-CCITT over everything after the start bytes.
 */
using System.Collections.Generic;
using System.Linq;

using Cashregisters.TerminalFA.Types;


namespace Cashregisters.TerminalFA
{
	internal static class CommandGenerator
	{
		private static readonly byte[] START_BYTES = new byte[] {0xB6, 0x29};

		public static byte[] GetCommand(KitCommand command)
		{
			var data = new byte[0];
			return GetCommand(command, data);
		}

		public static byte[] GetCommand(KitCommand command, byte[] data)
		{
			var Result = new List<byte>();
			Result.AddRange(START_BYTES);

			// The length counts the command byte as well as the data, so an empty payload gives 1
			// (sent as 0x00 0x01), and 300 data bytes give 301 (sent as 0x01 0x2D).
			var Len = data.Length + 1;
			var LenLow = (byte) (Len & 0xFF);
			Len >>= 8;
			var LenHigh = (byte) (Len & 0xFF);
			Result.Add(LenHigh);
			Result.Add(LenLow);

			Result.Add((byte) command);

			if (data.Length > 0)
			{
				Result.AddRange(data);
			}

			// Skip(2) leaves the start bytes out of the checksum, so it covers only the length,
			// command and data.
			var CRC16 = CRC16CCITT.ComputeCheckSumBytes(Result.Skip(2).ToArray());
			Result.AddRange(CRC16);

			return Result.ToArray();
		}
	}
}
