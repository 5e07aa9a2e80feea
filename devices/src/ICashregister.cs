/*
 * Printer text layout enums: justification, three font selections and font attribute bits.
 */
using System;

namespace devices
{
  public enum PrintJustify : byte {
    Left = 0,
    Center,
    Right,
  }

  public enum PrinterFontType:byte
  {
    First = 0x01,
    Second = 0x02,
    Third = 0x03,
  }

  /// <summary>
  /// Attributes combine by OR, so Bold | Underline gives 0x88.
  /// </summary>
  [Flags]
  public enum PrinterFontAttrs:byte
  {
    None = 0x00,
    CharacterFont = 0x01,
    Bold = 0x08,
    DoubleHeight = 0x10,//0:NORMAL, 1:DOUBLE
    DoubleWidth = 0x20,
    Italic = 0x40,
    Underline = 0x80,
    Double_H = DoubleHeight,
    Double_W = DoubleWidth,

  }
}
