/*
 * Pin pad key codes where 0 is Unknown and each digit is its value plus one.
 */
namespace devices.PinPad
{
  public enum PinPadKeys
  {
    Unknown = 0,
    /// <summary>
    /// So Digit_0 is 1 and Digit_9 is 10.
    /// </summary>
    Digit_0 = 1,
    Digit_1 = 2,
    Digit_2 = 3,
    Digit_3 = 4,
    Digit_4 = 5,
    Digit_5 = 6,
    Digit_6 = 7,
    Digit_7 = 8,
    Digit_8 = 9,
    Digit_9 = 10,
    Btn_Charp = 11,
    Btn_Star = 12,
    Btn_Cancel = 13,
    Btn_Correct = 14,
    Btn_Enter = 15,
    Btn_Empty = 16,
    Btn_1 = 17,
    Btn_2 = 18,
    Btn_3 = 19,
    Btn_4 = 20,
    Btn_5 = 21,
    Btn_6 = 22,
    Btn_7 = 23,
    Btn_8 = 24,
    RestartButton = 25,
    UpdateButton = 26,
    /// <summary>
    /// Alias of Btn_Cancel, value 13.
    /// </summary>
    CancelButton = Btn_Cancel,
  }
}
