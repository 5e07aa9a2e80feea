/*
 * Constants for the ccTalk protocol: bus addresses, answer size, retry and busy limits, reply
 * codes, command header numbers, and reply data and checksum kinds.
 */
using System.IO.Ports;

namespace devices.CCTalk
{
  public enum Address : byte {
    Common = 0,
    Host = 1,
    DefaultDevice = 2,
  }

  //Details please look CCTalk specification
  public static class CCTalkConst
  {
    public const int MinAnswerSize = 5;
    public const int MaxRepeatAttempt = 1; 
    public const int MaxBusyAttempt = 3;
    /// <summary>
    /// Measured in milliseconds, alongside MaxBusyAttempt of 3.
    /// </summary>
    public const int BusyTimeOut = 300; //ms

    public const byte ACK = 0;
    public const byte NAK = 5;
    public const byte BUSY = 6;
  }

  //Details please look CCTalk specification
  public enum Command : byte {
    SimplePoll = 254, VendorID = 246,
    DeviceTypeID = 245, ModelName = 244,
    BuildCode = 192, Serial = 242,
    SoftVersion = 241, ProtocolID = 4,
    Reset = 1, PollInterval = 249,
    Status = 248, DBVersion = 243,
    TestCoils = 240, SelfCheck = 232,
    PartialEnable = 231, GetLastStatuses = 229,
    AllEnable = 228, CreationDate = 196,
    SoftLastDate = 195, GetCoinID = 184, BaseYear = 170,
    // те же заголовки под именами спецификации
    Simple_POLL = SimplePoll, REQUEST_MANUFACTURER_ID = VendorID,
    REQUEST_PRODUCT_CODE = ModelName, REQUEST_SERIAL_NUMBER = Serial,
    REQUEST_SOFTWARE_REVISION = SoftVersion, RESET_DEVICE = Reset,
    GET_LAST_STATUS = GetLastStatuses, MODIFY_INHIBIT_STATUS = PartialEnable,
    MODIFY_MASTER_INHIBIT_STATUS = AllEnable, ROUTE_CODE = GetCoinID,
    REQUEST_CASH_INFORMATION = Status,
  }

  /// <summary>
  /// Date and Data get 2 and 3 by counting on from ASCII = 1, and None is another name for ACK, so
  /// both are 0.
  /// </summary>
  public enum EDeviceType {ACK = 0, ASCII = 1, Date, Data, None = ACK}

  public enum EChecksumType { Simple = 0, CRC8 = 1, CRC16 = 2}
}
