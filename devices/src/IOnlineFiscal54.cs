/*
 * Cash register contract that also prints, adding fiscalization state and single-line printing.
 */
namespace devices
{
  public interface IOnlineFiscal54 : Common.Cashregisters.ICashregister, IPrinter
  {
    bool IsFiscalized {get;}

    string GetFiscalInformation();
    byte GetLastPrinterStatus();
    bool PrintSingleLine(string line);
  }
}
