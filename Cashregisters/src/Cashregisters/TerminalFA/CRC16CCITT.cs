/*
 * Computes a table-driven CRC-16/CCITT, MSB-first, with polynomial 0x1021 and initial value
 * 0xFFFF. The static constructor fills the 256-entry table before any checksum call.
 */
using System;

namespace Cashregisters.TerminalFA
{
	internal static class CRC16CCITT
	{
		private const ushort POLY = 4129;
		private static ushort[] Table { get; set; }
		private static ushort InitialValue { get; set; }

		static CRC16CCITT()
		{
			Table = new ushort[256];
			InitialValue = 0xffff;

			ushort temp, a;
			for (var i = 0; i < Table.Length; ++i)
			{
				temp = 0;
				a = (ushort)(i << 8);
				for (var j = 0; j < 8; ++j)
				{
					if (((temp ^ a) & 0x8000) != 0)
					{
						temp = (ushort)((temp << 1) ^ POLY);
					}
					else
					{
						temp <<= 1;
					}
					a <<= 1;
				}
				Table[i] = temp;
			}
		}

		public static byte[] ComputeCheckSumBytes(byte[] bytes)
		{
			var crc = ComputeCheckSum(bytes);
			// BitConverter uses the platform's byte order, which is little-endian on common
			// hardware.
			return BitConverter.GetBytes(crc);
		}

		private static ushort ComputeCheckSum(byte[] bytes)
		{
			var crc = InitialValue;
			for (var i = 0; i < bytes.Length; ++i)
			{
				// The high byte of crc, XORed with the input byte, indexes the table.
				crc = (ushort)((crc << 8) ^ Table[(crc >> 8) ^ (0xff & bytes[i])]);
			}
			return crc;
		}
	}
}
