namespace ClientServer.DumpDatabase
{
    /// <summary>
    /// Terminal status numbers as the server stores them (the numbers pelranix.TerminalStatus
    /// keeps for the terminal).
    /// </summary>
    public class StatusContainer
    {
        public enum TerminalStatus : long
        {
            /// <summary>The last payment left more change than the terminal could credit</summary>
            BIG_CHANGE = 29
        }
    }
}
