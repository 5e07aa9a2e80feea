/*
 * Serializable set of serial-port options whose names and types match the SerialPort properties
 * from System.IO.Ports.
 */
using System;

using System.IO.Ports;


namespace Common.PortSettings
{
	[Serializable]
	public class PortSettings
	{
		public int BaudRate { get; set; }

		public Parity Parity { get; set; }

		public StopBits StopBits { get; set; }

		public bool RtsEnable { get; set; }

		public bool DtrEnable { get; set; }

		public int DataBits { get; set; }

		public byte ParityReplace { get; set; }

		public System.Text.Encoding Encoding { get; set; }
	}
}
