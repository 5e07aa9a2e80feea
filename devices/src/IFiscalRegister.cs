/*
 * Contracts for sending raw bytes and custom characters through an IPrinterProtocol, and for
 * building load-custom-chars and total-print command bytes from text and context.
 */
namespace devices
{
  public interface IFakeFiscalPrinter
  {
    void SendCustomCharsToPrinter(byte[] data);

    void PrintFakeFiscal(byte[] data);

    void PrintBytes(byte[] data);

    devices.Protocols.IPrinterProtocol Protocol {get; set;}
  }

  public interface IFakeFiscalCommandBuilder
  {
    byte[] GetLoadCustomCharsCommand();

    byte[] GetTotalPrintCommand(string text, ClientServer.FiscalContext context);

    string TemplateName {get;}
  }
}
