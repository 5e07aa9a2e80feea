/*
 * Holds one command built by PrimCommandBuilder: its type, text code, the sequence byte placed in
 * the frame and the complete frame bytes, all set only in the constructor.
 */
namespace devices
{
    class PrimCommand
    {
        public CommandType CT { get; private set; }
        public string CmdCode { get; private set; }
        public byte DiffByte { get; private set; }
        public byte[] CmdBody { get; private set; }

        public PrimCommand(CommandType _ct, string cmd, byte diff, byte[] cmdData)
        {
            CT = _ct;
            CmdCode = cmd;
            DiffByte = diff;
            CmdBody = cmdData;
        }
    }
}
