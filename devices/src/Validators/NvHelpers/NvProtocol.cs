namespace devices.Validators.NvHelpers
{
  /// <summary>
  /// Values are command bytes on the wire and must not be renumbered.
  /// </summary>
  public enum NvCommand : byte
  {
    Sync = 0x11, //From host to slave
    Reset = 0x01,//From host to slave
    HostProtocolVersion = 0x06,//From host to slave
    Poll = 0x07,//From host to slave, response: requests processing
    GetSerialNumber = 0x0C,
    Disable = 0x09,//From host to slave
    Enable = 0x0A,//From host to slave 
    GetFirmwareVersion = 0x20,//From host to slave, Response: data
    GetDatasetVersion = 0x21,//From host to slave, Response: data

    SetInhibits = 0x02,//From host to slave, response: command OK

    DisplayOn = 0x03,
    DisplayOff = 0x04,

    SetupRequest = 0x05,//From host to slave

    Reject = 0x08,//From host to slave, Response: immediately

    UintData = 0x0D,//Response from slave
    ChannelValueData = 0x0E,//Response from slave
    ChannelSecurityData = 0x0F,//Response from slave
    ChannelReteachData = 0x10,//Response from slave
    LastRejectCode = 0x17,//From host to slave, Response: data string

    /// <summary>
    /// A held note counts as credit once its time-out runs out, so Hold has to be repeated to keep
    /// a note in escrow.
    /// </summary>
    Hold = 0x18,//From host to slave, held note will be issued as credit [after time-out elapsed]

    /// <summary>
    /// The ack-style poll pairs with EventAck to confirm each reported event.
    /// </summary>
    PollWithAck = 0x56,    EventAck = 0x57,

    /// <summary>
    /// The generator and modulus are set before the key exchange request.
    /// </summary>
    SetGenerator = 0x4A, SetModulus = 0x4B, RequestKeyExchange = 0x4C,

    SspSetEncryptionKey = 0x60,    SspEncryptionResetToDefault = 0x61,
  }

  /// <summary>
  /// Result bytes share the range with event bytes in one answer, so read them in context.
  /// </summary>
  public enum NvResult : byte
  {
    /// <summary>
    /// SlaveReset is the first answer after Sync.
    /// </summary>
    SlaveReset = 0xF1,//First result after synchronization
    /// <summary>
    /// Read shows polls came too slowly, so the poll interval must stay short.
    /// </summary>
    Read = 0xEF,//Interval between successive SSP POLL commands was too long

    NoteCredit = 0xEE,
    Rejecting = 0xED,
    Rejected = 0xEC,
    Stacking = 0xCC,
    Stacked = 0xEB,
    SafeJam = 0xEA,
    UnsafeJam = 0xE9,
    Disabled = 0xE8,
    FraudAttempt = 0xE6,
    StackerFull = 0xE7,

    NoteClearedIntoCashbox = 0xE2,//Escrow action and when a note is being sent to cash box on reset command

    ChannelDisable = 0xB5,//Requested note is disabled 

    /// <summary>
    /// OK 0xF0 heads a successful reply; F2 to FA are error codes.
    /// </summary>
    OK = 0xF0,
    CommandNotKnown = 0xF2,
    WrongNumberOfParameters = 0xF3,
    ParameterOutOfRange = 0xF4,
    CommandCannotBeProcessed = 0xF5,
    SoftwareError = 0xF6,
    Fail = 0xF8,
    KeyNotSet = 0xFA,
  }
}
