namespace devices
{
    /// <summary>
    /// Управляющие символы принтера
    /// </summary>
    public enum ComCharCode : byte
    {
        LF = 0x0A,
        CR = 0x0D
    }
}
