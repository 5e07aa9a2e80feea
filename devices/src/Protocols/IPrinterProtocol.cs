/*
 * Printer protocol contract in which each method returns the command bytes for one printer action,
 * together with the text encoding, a command builder and a CanWork flag.
 */
using System.Text;

namespace devices.Protocols
{
  public interface IPrinterProtocol
  {
    Encoding PrinterEncoding {get; set;}

    byte[] InitCommand();
    byte[] SetLangCommand();
    byte[] LoadCustomCharCommand(byte CHAR, int byteHeight, int width);
    byte[] JustifyCommand(PrintJustify justify);
    byte[] LineSpaceCommand(int c);
    byte[] EnableCustomCharCommand(bool b);
    byte[] CpiModeCommand(PrinterFontType fontType);
    byte[] SetCharacterFontCommand(PrinterFontType fontType);
    /// <summary>
    /// FontAttrs is a plain byte, so a PrinterFontAttrs combination needs a cast.
    /// </summary>
    byte[] SetPrintModeCommand(PrinterFontType fontType, byte FontAttrs);
    byte[] EnableReverseCommand(bool b);
    byte[] PrintAndFeedCommand(int LinesToFeed);
    /// <summary>
    /// leftOffset defaults to 0 when omitted.
    /// </summary>
    byte[] PrepareCharMask(pelranix.Fiscal.SpecialChar sc, int width, int leftOffset = 0);
    byte[] TotalCutCommand();
    byte[] EjectCheckCommand();
    byte[] RetractCheckCommand();

    IFakeFiscalCommandBuilder CommandBuilder {get;}
    bool CanWork {get;}
  }
}
