/*
 * Validates and unpacks incoming frames laid out like the ones CommandGenerator builds: start
 * bytes, big-endian length, body, and two CRC bytes computed from the length field up to the CRC.
 */
using System.Linq;


namespace Cashregisters.TerminalFA
{
	internal static class ResponseParser
	{
		private static readonly byte[] START_BYTES = new byte[] {0xB6, 0x29};

		public static bool IsValid(byte[] response)
		{
			if (response.Length < 7)
			{
				return false;
			}

			if (response[0] != START_BYTES[0] || response[1] != START_BYTES[1])
			{
				return false;
			}

			int Len = response[2];
			Len <<= 8;
			Len |= response[3];

			// Six bytes are start, length and CRC, so the declared length must equal the body size
			// exactly.
			if (response.Length - 6 != Len)
			{
				return false;
			}

			var CRCBytes = CRC16CCITT.ComputeCheckSumBytes(response.Skip(2).Take(response.Length - 4).ToArray());
			if (CRCBytes[0] != response[response.Length - 2] || CRCBytes[1] != response[response.Length - 1])
			{
				return false;
			}

			return true;
		}

		public static byte[] GetData(byte[] response)
		{
			// The result is the body between the length field and the CRC, so call IsValid first.
			return response.Skip(4).Take(response.Length - 6).ToArray();
		}
	}
}
