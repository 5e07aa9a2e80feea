/*
 * Fiscal printer contract extending IPrinter with check opening, closing and cancelling, payments,
 * X and Z reports, a Z-report buffer switch, last error details and fiscal mode, plus the status
 * enum.
 */
using System.IO.Ports;
using System.Drawing.Printing;
using Common.Cashregisters;

namespace devices
{
  public delegate void MyEventHandlerFiscalArg(PrintFiscalCheckParams args);
  public delegate void FiscalPrinterEventHandler(object sender, EventArgsFiscal e);

  public interface IFiscalPrinter: IPrinter
  {
    bool IsFiscal {get;}
    bool IsOpenCheck {get;}
    string Info{get;}
    int ZBufferLength {get;}

    bool ResetLastMode();
    bool OpenCheck(bool test);
    bool CancelCheck();
    bool CloseCheck();
    void Payment(PrintFiscalCheckParams data);
    void Init(bool WinClient);
    bool XReport();
    bool ZReport();
    bool SetZReportBuffer(bool useBuffer);
    bool UseZReportBuffer {get;set;}
    FiscalPrinterEventHandler OnChangeFiscalPrinterStatus {get;set;}
    byte LastErrorByte {get;}
    string LastErrorMessage {get;}
    FiscalMode FiscalMode {get;}
  }

  public enum FiscalStatus : byte
  {
    OK = 0,
    NotClosedSession,
    NotClosedCheck,
    Other,
    /// <summary>
    /// SHIFT_OVERFLOW and CHECK_OVERFLOW equal NotClosedSession (1) and NotClosedCheck (2), so one
    /// switch cannot list both names of a pair as cases.
    /// </summary>
    SHIFT_OVERFLOW = NotClosedSession,
    CHECK_OVERFLOW = NotClosedCheck,
  }
}
